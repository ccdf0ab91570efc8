/*
 * Shift+C toggles the DevCheats component and an indicator sprite together; Start first matches
 * the sprite to the component's state.
 */
using UnityEngine;


public class ToggleDevCheats : MonoBehaviour
{
    public static ToggleDevCheats Instance;
    public SpriteRenderer OnSprite;
    private void Awake()
    {
        GGUtils.SetInstance(ref Instance, this);
    }

    private void Start()
    {
        // Needs DevCheats.Instance, set in DevCheats.Awake, to exist before this runs.
        if(DevCheats.Instance.enabled)
        {
            OnSprite.enabled = true;
        }
        else
        {
            OnSprite.enabled = false;
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.C))
        {
            if(Input.GetKey(KeyCode.LeftShift))
            {
                // Disabling the component stops Unity calling its Update, so no cheat keys are
                // read.
                var enabled = DevCheats.Instance.enabled;
                if(enabled)
                {
                    DevCheats.Instance.enabled = false;
                    OnSprite.enabled = false;
                }
                else
                {
                    DevCheats.Instance.enabled = true;
                    OnSprite.enabled = true;
                }
            }
        }
    }
}
