/*
 * Counts how many times the hammer has struck this egg. While the count is exactly 1, the egg
 * stops its Animator, shows roteff and spins 5 degrees around z every frame.
 */
using UnityEngine;

namespace Egg
{
    public class Egg : MonoBehaviour
    {
        public GameObject roteff;   //游戏开始旋转特效
        public GameObject cc;       //蛋被锤击后先停留的坐标
        Animator ani;       //蛋的动画
        public int index;   //蛋被锤击的次数
        void Start()
        {
            ani = GetComponent<Animator>();
        }


        void Update()
        {
            if (index == 1)
            {
                if (ani!=null)
                {
                    ani.enabled = false;
                }
               
                roteff.SetActive(true);
                gameObject.transform.Rotate(0, 0, 5);

            }
        }


    }
}
