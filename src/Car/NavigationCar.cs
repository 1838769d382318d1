/*
 * While the static flag runing is true, both road transforms move backwards along their own z at
 * 10 units per second. Car sets the flag every frame, and because it is static it is shared by all
 * instances.
 */
using UnityEngine;

namespace Car
{
    public class NavigationCar : MonoBehaviour
    {
        //跑动
        public static bool runing = false;

        public static bool scanOneCar = false;

        public Transform transRoad1;
        public Transform transRoad2;
        int index = 0;
        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            if (runing)
            {
                transRoad1.Translate(Vector3.forward * -10f * Time.deltaTime, Space.Self);
                transRoad2.Translate(Vector3.forward * -10f * Time.deltaTime, Space.Self);
            }

        }
    }
}
