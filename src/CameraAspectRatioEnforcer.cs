using UnityEngine;

// a script for maintaining the resolution and apect ratio of a single camera for PC, mac and mobile
// with the extra feature of setting the "screen clear" colour of all areas outside the viewport e.g. black letterboxing
[RequireComponent(typeof(Camera))]
public class CameraAspectRatioEnforcer : MonoBehaviour
{
    float targetAspect;

    public float TargetAspectRatioWidth = 16.0f;
    public float TargetAspectRatioHeight = 9.0f;

    public Color LetterBoxColor = Color.black;
    public CameraClearFlags ClearFlags = CameraClearFlags.Nothing;

    Camera curCamera;

    /// <summary>
    /// The current window's width over height.
    /// </summary>
    float windowAspect { get { return (float)Screen.width / Screen.height; } }

    // Use this for initialization
    void Start ()
    {
        targetAspect = TargetAspectRatioWidth / TargetAspectRatioHeight;
        curCamera = GetComponent<Camera>();
        AddLetterboxFillHelper();
    }

    void Update ()
    {
        // At 1 the window matches the target; under 1 it is narrower, giving bars top and bottom,
        // and over 1 it is wider, giving bars at the sides.
        UpdateCameraAspectRatio(windowAspect/targetAspect);
    }

    void UpdateCameraAspectRatio(float scaleHeight)
    {
        // if scaled height is less than current height, add letterbox
        if (scaleHeight < 1.0f)
        {
            Rect rect = curCamera.rect;

            rect.width = 1.0f;
            rect.height = scaleHeight;
            rect.x = 0;
            // Centres the view; e.g. a 4:3 window against 16:9 gives 0.75 height and a 0.125
            // margin top and bottom.
            rect.y = (1.0f - scaleHeight) / 2.0f;

            curCamera.rect = rect;
        }
        else // add pillarbox
        {
            // e.g. a 21:9 window against 16:9 gives about 1.31, so the view is 0.76 wide with 0.12
            // side margins.
            float scaleWidth = 1.0f / scaleHeight;

            Rect rect = curCamera.rect;

            rect.width = scaleWidth;
            rect.height = 1.0f;
            rect.x = (1.0f - scaleWidth) / 2.0f;
            rect.y = 0;

            curCamera.rect = rect;
        }
    }

    void AddLetterboxFillHelper()
    {
        GameObject fillHelper = new GameObject(name + " Fill Helper",typeof(Camera));

        fillHelper.transform.parent = transform;

        // set up fill camera component
        Camera fillCamera = fillHelper.GetComponent<Camera>();
        fillCamera.backgroundColor = LetterBoxColor;
        fillCamera.depth = curCamera.depth - 10.0f;
        fillCamera.clearFlags = ClearFlags;
        // A mask of 0 renders no layers; only the background clear shows.
        fillCamera.cullingMask = 0;
        fillCamera.orthographic = true;
    }
}
