/*
 * Lets the user handle a model by touch. Two fingers pinch-scale and drag it. One finger or the
 * held left mouse button turns it about a stored pivot, or, when isupdown is false, only spins it
 * about its own up axis.
 */
using UnityEngine;
using Lean;


public class ReRotateScaleMove : MonoBehaviour {

    public Vector3 center;//中心点
    public bool Canrot = true;//是否能旋转

    public bool isupdown = true;  //决定旋转方式：true是上下左右 false是圆圈
	// Use this for initialization
	void Start () {
        resetCenter();
	}

    public void resetCenter()
    {
        center = transform.position;
    }

	// Update is called once per frame
    protected virtual void LateUpdate()
    {
        if (!Canrot)
        {
            return;
        }

        if (Input.touchCount == 2)
        {
            LeanTouch.ScaleObject(transform, LeanTouch.PinchScale);


            LeanTouch.MoveObject(transform, Input.GetTouch(0).deltaPosition, null);

            // The pivot moves with the model, so later one-finger turns orbit its new position.
            resetCenter();
        }
        else if (Input.touchCount == 1 || Input.GetMouseButton(0))
        {
            //rot
            if (isupdown)
            {
                this.transform.RotateAround(center, Camera.main.transform.right, LeanTouch.DragDelta.y * 0.1f);

                this.transform.RotateAround(center, Camera.main.transform.up, -LeanTouch.DragDelta.x * 0.1f);
            }
            else if (!isupdown)
			{
				transform.Rotate(Vector3.up * -LeanTouch.DragDelta.x * 0.1f);
			}
        }
    }
}
