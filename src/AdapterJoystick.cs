/*
 * Switches a CanvasScaler's reference resolution between landscape 1334x750 and portrait 750x1334.
 * Update treats any change in Screen.width as an orientation change and applies the new resolution
 * in the same frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdapterJoystick : MonoBehaviour
{
    int sw = 0;
    bool changed = false;
    void Start()
    {
        sw = Screen.width;
        // A scaler assigned in the Inspector is kept; otherwise the one on this object is used.
        if (scaler == null)
        {
            scaler = this.GetComponent<CanvasScaler>();
        }
    }

    void changeOri()
    {
        if (Screen.width > Screen.height)
        {
            scaler.referenceResolution = new Vector2(1334, 750);
        }
        else
        {
            scaler.referenceResolution = new Vector2(750, 1334);
        }
        changed = false;
    }

    public CanvasScaler scaler;
    void Update()
    {

        if (sw != Screen.width)
        {
            changed = true;
            sw = Screen.width;
        }

        if (changed)
        {
            changeOri();
        }
    }
}
