/*
 * Moves a fish at x speed posx plus a random vertical part. The vertical part is re-rolled every
 * 3–5 s, and the fish turns 180 degrees around y every 9–11 s. Touching anything whose name
 * contains Wall destroys it.
 */
using UnityEngine;
namespace Fishing
{
    public class Fish : MonoBehaviour
    {
        public int level;   //鱼的等级
        public float speed = 1.0f;  //设置鱼的速度
        public float posx = 1.0f;
        Vector3 v;  //鱼的移动方向
        float t1;   //改变方向的时间
        float t;    //计时器
        float tt;   //计时器
        float t2;   //改变方向的时间
        void Start()
        {
            // Integer Random.Range excludes 2, so the vertical part is -2, -1, 0 or 1.
            v = new Vector3(posx, Random.Range(-2, 2), 0);
            t1 = Random.Range(3, 6);
            t2 = Random.Range(9, 12);
        }

        void Update()
        {
            t += Time.deltaTime;
            tt += Time.deltaTime;

            if (tt > t2)
            {
                // Translate works in local space, so the turn reverses the heading without
                // changing v.
                transform.Rotate(0, 180, 0);
                tt = 0;
            }

            if (t > t1)     //改变鱼的移动方向
            {
                v = new Vector3(posx, Random.Range(-2, 2), 0);
                t = 0;
            }
            transform.Translate(v * speed * Time.deltaTime);
        }

        void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.name.Contains("Wall"))
            {
                Destroy(gameObject);
            }
        }
    }
}
