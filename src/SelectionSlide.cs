/*
 * Reads one or more input axes, and on each new left or right push asks SelectionSystem to move
 * this controller's side. If the move is allowed, it tints the background and animates the object
 * toward the new x position. The animation time comes from distance and Velocity, and MoveCurve
 * shapes it. Input is read only while this selectable's menu is on top of the stack. Start must
 * run before Update because it sizes the edge-state arrays.
 */
using UnityEngine;

/// <summary>
/// Slides a controller's selectable left or right to pick a side.
/// </summary>
public class SelectionSlide : MonoBehaviour {

    public string[] InputNames;
    public SelectionController ControlType;
    public Vector3 AbsoluteOffset;
    public GameObject MenuStackSystem;
    public SpriteRenderer Background;

    private Color defaultBGColor_;

    private Vector3 source_;
    private Vector3 desto_;

    private bool[] lastLeft_;
    private bool[] lastRight_;

    public float CenterXPosition = -2;

    public float Velocity = 1;

    public AnimationCurve MoveCurve = AnimationCurve.Linear(0, 0, 1, 1);

    private float tVal_ = 1;
    private float tTotal_ = 1;

	// Use this for initialization
	void Start () {
        // Offsets are forced positive, so CalculateLeftPos always subtracts and CalculateRightPos
        // always adds, whatever signs the inspector holds.
        AbsoluteOffset = new Vector3(Mathf.Abs(AbsoluteOffset.x), Mathf.Abs(AbsoluteOffset.y), Mathf.Abs(AbsoluteOffset.z));
        defaultBGColor_ = Background.color;
        lastLeft_ = new bool[InputNames.Length];
        lastRight_ = new bool[InputNames.Length];
	}

    public void ManuallyGetDesto()
    {
    }

    private Vector3 GetXCenteredPos()
    {
        return new Vector3(CenterXPosition, transform.position.y, transform.position.z);
    }

    /// <summary>
    /// Example: 3 units away at Velocity 1.5 gives tTotal_ of 2 seconds. Resetting tVal_ to 0
    /// restarts the animation, which Update then advances.
    /// </summary>
    private void SetTTotal()
    {
        float dist = Vector3.Distance(transform.position, desto_);
        tTotal_ = dist / Velocity;
        tVal_ = 0;
    }

    public Vector3 CalculateLeftPos(Vector3 centeredPos)
    {
        return centeredPos - AbsoluteOffset;
    }

    public Vector3 CalculateRightPos(Vector3 centeredPos)
    {
        return centeredPos + AbsoluteOffset;
    }

    private void GoLeft()
    {
        if (SelectionSystem.MoveLeft(ControlType))
        {
            // The source is the current position, so reversing mid-slide starts from where the
            // object is now.
            source_ = transform.position;
            // After a successful left move, the side is either Center (coming from Right) or Left.
            if (SelectionSystem.GetPosition(ControlType) == SelectionPosition.Center)
            {
                desto_ = GetXCenteredPos();
                Background.color = defaultBGColor_;
            }
            else
            {
                desto_ = CalculateLeftPos(GetXCenteredPos());
                // The left side takes player 0's colour; GoRight gives the right side player 1's
                // colour.
                Background.color = PlayerManager.Instance.GetPlayerData(0).Colors.Text;
            }
            SetTTotal();
        }
    }

    private void GoRight()
    {
        if (SelectionSystem.MoveRight(ControlType))
        {
            source_ = transform.position;
            if (SelectionSystem.GetPosition(ControlType) == SelectionPosition.Center)
            {
                desto_ = GetXCenteredPos();
                Background.color = defaultBGColor_;
            }
            else
            {
                desto_ = CalculateRightPos(GetXCenteredPos());
                Background.color = PlayerManager.Instance.GetPlayerData(1).Colors.Text;
            }
            SetTTotal();
        }
    }

    private void HandleInput()
    {
        // lastLeft_ and lastRight_ hold each axis's own edge state, so an axis at rest does not
        // reset the edge of another that is held.
        for (int i = 0; i < InputNames.Length; i++)
        {
            if (Input.GetAxis(InputNames[i]) < 0)
            {
                if (!lastLeft_[i])
                {
                    GoLeft();
                }
                lastLeft_[i] = true;
            }
            else
            {
                lastLeft_[i] = false;
            }

            if (Input.GetAxis(InputNames[i]) > 0)
            {
                if (!lastRight_[i])
                {
                    GoRight();
                }
                lastRight_[i] = true;
            }
            else
            {
                lastRight_[i] = false;
            }
        }
    }

	// Update is called once per frame
	void Update () {

        // Only take input while our menu is on top
        if (GetComponent<MenuSelectable>().MenuContainer.GetComponent<MenuContainer>() == MenuStackSystem.GetComponent<MenuStackSystem>().Peek())
        {
            HandleInput();
        }

        // Equal values mean the animation has finished. Both start at 1, so nothing moves before
        // the first input.
        if (tVal_ == tTotal_) return;

        tVal_ += Time.deltaTime;
        // Clamping makes tVal_ exactly equal to tTotal_ at the end. The early return above then
        // stops later frames, so the sound below plays once per move.
        if (tVal_ > tTotal_) tVal_ = tTotal_;
        if (tVal_ < 0) return;

        if (tVal_ >= tTotal_)
        {
            SoundManager.Instance.PlayButtonEnter();
        }

        float t = tVal_ / tTotal_;

        if (float.IsNaN(t)) return;

        float curveT = MoveCurve.Evaluate(t);

        if (float.IsNaN(curveT)) return;

        // LerpUnclamped lets a curve that goes outside 0..1 carry the object past its source or
        // destination.
        gameObject.transform.position = Vector3.LerpUnclamped(source_, desto_, curveT);
	}
}
