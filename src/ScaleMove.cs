/*
 * Two touches pinch-scale the object, and one touch or the held mouse drags it. center is kept at
 * the middle of the combined bounds of all MeshRenderers under it.
 */
using Lean;
using UnityEngine;

public class ScaleMove : MonoBehaviour
{
    public Vector3 center;
    void Start()
    {
        resetCenter();
    }

    public Vector3 getCenterPoint(Transform parent)
    {
        MeshRenderer[] mrs = parent.GetComponentsInChildren<MeshRenderer>();
        // With no renderers, the transform's position serves as center.
        if (mrs.Length == 0)
        {
            return parent.position;
        }

        Bounds b = mrs[0].bounds;
        for (int i = 1; i < mrs.Length; i++)
        {
            b.Encapsulate(mrs[i].bounds);
        }
        return b.center;
    }

    public void resetCenter()
    {
        center = getCenterPoint(this.transform);
    }

    protected virtual void LateUpdate()
    {
        if (Input.touchCount == 2)
        {
            LeanTouch.ScaleObject(this.transform, LeanTouch.PinchScale);
            // Scaling changes the bounds, so center is recomputed.
            resetCenter();
        }
        else if(Input.touchCount ==1 ||Input.GetMouseButton(0))
        {
            LeanTouch.MoveObject(this.transform, LeanTouch.DragDelta);
        }
    }
}
