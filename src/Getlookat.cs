/*
 * Keeps a UI arrow pointing toward obj relative to self's facing, placed on an ellipse or
 * rectangle around the centre, and shows it only when obj is off screen or behind self. Update
 * turns the flattened direction into an angle of 0–180 with a left/right sign. It rotates the
 * image by that angle, derives the image position from it, then decides visibility from a screen
 * projection.
 */
using UnityEngine;
using UnityEngine.UI;
public class Getlookat : MonoBehaviour
{
    public GameObject self;//当前主体，主人

    public GameObject obj;//物体，需要指示的物体

    public RectTransform _img;//图片
    private float direction; //指示方向：物体与人物之间的角度
    private float direction_new;

    /// <summary>
    /// Half-width and half-height of the placement area; Start replaces both with half the screen
    /// size minus 50.
    /// </summary>
    public float a = 300; //距离（显示区域的宽度）
    public float b = 200; //距离（显示区域的高度）
    /// <summary>
    /// Pixel margin; a projected point closer than this to any screen edge counts as off screen.
    /// </summary>
    private float devValue = 10;//默认边缘间隔 10
    public ImgShowType show_type = ImgShowType.矩形; //指示器形状选择
    void Start()
    {

        a = Screen.width / 2 - 50;
        b = Screen.height / 2 - 50;

    }
    void Update()
    {
        Vector3 dirvec = (this.obj.transform.position - transform.position);
        dirvec.y = 0;
        dirvec = dirvec.normalized;
        direction = Vector3.Dot(dirvec, self.transform.forward);//向量点乘得到两向量夹角的余弦值
        // The sign of this cross product's y tells which side obj lies on; the code mirrors x when
        // it is positive.
        Vector3 leftright = Vector3.Cross(dirvec, self.transform.forward);
        // Clamped because rounding can push the dot product of unit vectors past ±1, where Acos
        // has no result.
        if (direction > 1.0f) { direction = 1.0f; }
        if (direction < -1.0f) { direction = -1.0f; }
        direction = Mathf.Acos(direction) * Mathf.Rad2Deg;
        // Rotates the image about z by the angle, signed by side.
        _img.transform.rotation = Quaternion.Euler(new Vector3(0, 0, direction * (leftright.y > 0 ? 1 : -1)));//此处根据不同案例，可以进行修理，让指针上上转转，或者下上转转也可以
        Vector3 v2 = Vector3.zero;
        // Straight ahead and straight behind are handled apart, since the slope below would be
        // vertical there.
        if (this.direction == 0) //正前方

        {
            v2 = new Vector3(0, b, 0);
        }
        else if (this.direction == 180) //正后方
        {
            v2 = new Vector3(0, -b, 0);
        }
        else
        {
            this.direction_new = 90 - direction;
            // k is the slope of the ray from the centre, measured from the x axis.
            float k = Mathf.Tan(Mathf.Deg2Rad * direction_new);
            switch (this.show_type)
            {
                case ImgShowType.椭圆: //椭圆
                    // Intersection of y = kx with the ellipse of half-axes a and b; e.g. a = b =
                    // 100 at direction 45 gives k = 1 and (70.7, 70.7).
                    v2.x = a * b * Mathf.Sqrt(1 / (b * b + a * a * k * k));
                    v2.y = k * v2.x;
                    v2.z = 0;
                    if (leftright.y > 0)
                    {
                        v2.x = v2.x * -1;
                    }
                    break;
                case ImgShowType.矩形: //矩形
                    // Tries the top edge first; e.g. a = 300, b = 200 at direction 30 gives k ≈
                    // 1.73 and x ≈ 115.5, inside ±a, so the point is (115.5, 200). At direction
                    // 80, x ≈ 1134 is outside ±a, so it falls to the side edge at (300, 52.9).
                    v2.x = b / k;
                    if (v2.x > -1 * a && v2.x < a)
                    {
                        v2.y = b;
                        if (this.direction > 90)//目标在后方时，指示器移到下边
                        {
                            v2.y = -1 * b;
                            v2.x = v2.x * -1;
                        }
                    }
                    else
                    {
                        v2.y = a * k;
                        if (v2.y > -1 * b && v2.y < b)
                        {
                            v2.x = a;
                        }
                    }
                    if (leftright.y > 0)
                    {
                        v2.x = v2.x * -1;
                    }
                    break;
            }
        }
        _img.localPosition = v2;//指示器的坐标，是以图片为原点的
                                //测试物体是否在屏幕里
        Vector2 biaozhi;

        if (Camera.main == null)
        {
            // Fallback used when no camera is tagged main.
            biaozhi=GameObject.FindGameObjectWithTag("CymeRio").GetComponentInChildren<Camera>().WorldToScreenPoint(obj.transform.position);
        }
        else
        {
            biaozhi = Camera.main.WorldToScreenPoint(obj.transform.position);
        }


        Vector3 dir1 = this.self.transform.forward;  //人物指向
        Vector3 dir2 = (this.obj.transform.position - this.self.transform.position).normalized;
        // The dot test shows the arrow whenever obj is behind self, wherever its projection lands.
        if (biaozhi.x < this.devValue || biaozhi.x > Screen.width - this.devValue || biaozhi.y < this.devValue || biaozhi.y > Screen.height - this.devValue || Vector3.Dot(dir1, dir2) < 0)
        {
            _img.GetComponent<Image>().enabled = true;
        }
        else
        {
            _img.GetComponent<Image>().enabled = false;
        }
    }
    /// <summary>
    /// 角度计算
    /// </summary>
    private float Axis2Angle(float x, float y, bool inDegree = true)
    {
        // Atan2(x, y) measures from the +y axis toward +x; e.g. (1, 0) gives 90 degrees and (0, 1)
        // gives 0.
        float angle = Mathf.Atan2(x, y);
        //计算正北夹角 （在x，y轴组成坐标系里，获取运动夹角）
        if (inDegree)
        {
            return angle * Mathf.Rad2Deg; //转换为角度（将数学函数返回的弧度转为角度）
        }
        else
        {
            return angle;
        }
    }
}
