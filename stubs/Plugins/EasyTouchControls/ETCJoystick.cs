// Stand-in of the Easy Touch Controls plug-in: a joystick whose axis the host sets; moving from rest raises onMoveStart, coming back raises onMoveEnd.
using UnityEngine;
using UnityEngine.Events;

public class ETCJoystick : MonoBehaviour
{
    public UnityEvent onMoveStart = new UnityEvent();
    public UnityEvent onMoveEnd = new UnityEvent();
    public Vector2 axis;

    public void SetAxis(float x, float y)
    {
        bool was = axis != Vector2.zero;
        axis = new Vector2(x, y);
        bool now = axis != Vector2.zero;
        if (now && !was) onMoveStart.Invoke();
        else if (was && !now) onMoveEnd.Invoke();
    }
}
