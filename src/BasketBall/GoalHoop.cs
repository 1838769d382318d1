/*
 * Builds the hoop's rim out of twelve small sphere colliders, one every 30 degrees around a circle
 * of radius 1.046 in local space.
 */
using UnityEngine;

namespace BasketBall
{
    /// <summary>
    /// Sin gives the x offset and Cos the z offset, so the sphere for 0 degrees sits at z = 1.109 +
    /// 1.046 and the one for 90 degrees at x = 0.088 + 1.046.
    /// </summary>
    public class GoalHoop : MonoBehaviour
    {
        //初期化
        void Start()
        {
            //ゴールリングの半径
            float r = 1.046f;
            //ゴールリングの中心座標
            Vector3 c = new Vector3(0.088f, 2.874f, 1.109f);

            //30度ずつでSphereColliderを追加
            for (int i = 0; i < 360; i += 30)
            {
                //度数をラジアンに変換
                float t = i * Mathf.PI / 180;

                //俺たちGoalHoopにSphereColliderを追加
                SphereCollider col = gameObject.AddComponent<SphereCollider>();

                //centerプロパティを設定
                col.center = new Vector3(c.x + r * Mathf.Sin(t), c.y, c.z + r * Mathf.Cos(t));
                //半径
                col.radius = 0.042f;
            }
        }

        void Update()
        {

        }
    }
}
