/*
 * Two touches pinch-scale and drag the object. One touch or the held mouse rotates it: horizontal
 * drags spin it about world up, and vertical drags turn it about the camera's right axis through
 * center.
 */
using Lean;
using UnityEngine;

public class RotateScaleMove : MonoBehaviour
{
    public Vector3 center;
    void Start()
    {
        resetCenter();
    }

    public void resetCenter()
    {
        center = this.transform.position;
    }

    public bool Canrot = true;

    public bool isupdown = true;
    public bool isRightLeft = true;

    public bool Scale = true;
    public bool Move = true;
    protected virtual void LateUpdate()
    {
        if (!Canrot) return;

        if (Input.touchCount == 2)
        {
            if (Scale)
            {
                LeanTouch.ScaleObject(this.transform, LeanTouch.PinchScale);
            }

            if (Move)
            {
                LeanTouch.MoveObject(this.transform, Input.GetTouch(0).deltaPosition);
            }
 
        }
        else if(Input.touchCount ==1 ||Input.GetMouseButton(0))
        {
            // Only the larger drag axis applies, so equal x and y rotate nothing. Each drag unit
            // turns 0.1 degree, so a drag of 50 turns 5 degrees.
            if (isRightLeft&&Mathf.Abs(LeanTouch.DragDelta.x)>Mathf.Abs(LeanTouch.DragDelta.y))
            {
               transform.Rotate(Vector3.up * -LeanTouch.DragDelta.x * 0.1f);
            }

            if (isupdown && Mathf.Abs(LeanTouch.DragDelta.x) < Mathf.Abs(LeanTouch.DragDelta.y))
            {
                transform.RotateAround(center,Camera.main.transform.right, LeanTouch.DragDelta.y * 0.1f);
            }
        }
    }
}
