/*
 * Lets a model be turned, pinch-scaled and dragged with two fingers, with all three steps run from
 * Update every frame. Rotation pivots around center, the midpoint of the combined mesh bounds.
 * Scale and MoveObjet recompute center after each change so the pivot follows the model. Scale
 * keeps the previous two touches in fields so it can compare finger spread between frames.
 */
using UnityEngine;

public class ObjectRotateScaling : MonoBehaviour
{
    private Touch OldTouch1;
    private Touch OldTouch2;
    public Vector3 center ;
    public float speed = 0.01f;

    void Start()
    {
    }

    void Update()
    {
        Rotation();
        Scale();
        MoveObjet();
    }

    void LateUpdate()
    {
    }

    public Vector3 getCenterPoint(Transform parent)
    {
        MeshRenderer[] renderers = parent.GetComponentsInChildren<MeshRenderer>();
        if (renderers.Length == 0)
            return parent.position;
        Bounds bounds = renderers[0].bounds;
        for (int i = 1; i < renderers.Length; i++)
        {
            bounds.Encapsulate(renderers[i].bounds);
        }
        return bounds.center;
    }

    public void resetCenter()
    {
        center = getCenterPoint(transform);
    }

    /// <summary>
    /// 旋转
    /// </summary>
    public void Rotation()
    {
        if ((Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved) || (Input.touchCount == 0 && Input.GetMouseButton (0)))
        {
            // The model turns about the camera axes with the drag of the single finger (0.1 degrees
            // per pixel) or of the mouse (its axes); two fingers scale and move it instead.
            Vector2 drag = Input.touchCount == 1 ? Input.GetTouch(0).deltaPosition * 0.1f : new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
            transform.RotateAround(center,Camera.main.transform.right,drag.y);//沿着相机x轴旋转
            transform.RotateAround(center,-Camera.main.transform.up, drag.x);//沿着相机y轴旋转
        }
    }

    /// <summary>
    /// 缩放
    /// </summary>
    public void Scale()
    {
        if (Input.touchCount <= 1)
            return;
        Touch newTouch1 = Input.GetTouch(0);
        Touch newTouch2 = Input.GetTouch(1);
        if (newTouch2.phase == TouchPhase.Began)
        {
            OldTouch1 = newTouch1;
            OldTouch2 = newTouch2;
            return;
        }
        float oldDistance = Vector2.Distance(OldTouch1.position, OldTouch2.position);
        float newDistance = Vector2.Distance(newTouch1.position, newTouch2.position);
        float offset = newDistance - oldDistance;
        // Example: fingers moving from 200 to 300 pixels apart give an offset of 100 and a factor
        // of 0.2, so a scale of 1 becomes 1.2.
        float scaleFacor = offset / 500f;
        Vector3 localScale = transform.localScale;
        Vector3 scale = new Vector3(localScale.x + scaleFacor, localScale.y + scaleFacor, localScale.z + scaleFacor);
        // A change that would put any axis outside the open range 0.3 to 3 is rejected, but the
        // touch baseline below still updates.
        if (scale.x > 0.3f && scale.x < 3 && scale.y > 0.3f && scale.y < 3 && scale.z > 0.3f && scale.z < 3)
        {
            transform.localScale = scale;
        }
        OldTouch1 = newTouch1;
        OldTouch2 = newTouch2;
        resetCenter();
    }

    /// <summary>
    /// 移动
    /// </summary>
    public void MoveObjet()
    {
        if (Input.touchCount == 2 )
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                Vector2 toucheDeltaPosition = Input.GetTouch(0).deltaPosition;
                // Only the first finger's movement counts, shifting the model in its local X and Y
                // by 0.01 units per pixel at the default speed.
                transform.Translate(toucheDeltaPosition.x * speed, toucheDeltaPosition.y * speed, 0);

            }
        }

        resetCenter();
    }

}
