/*
 * Runs a toy car demo. The go button toggles isRun and the light button toggles isLight, and
 * Update applies both flags every frame. While running, the car spins its wheels, shows the steam
 * object, closes both doors, disables its ClickObject components and sets NavigationCar.runing so
 * the road pieces scroll. Each time the car comes within 3 units of one road piece, the other
 * piece is moved 72 units ahead along the car's forward axis, so the two leapfrog into an endless
 * road.
 */
using System.Collections;
using System.Collections.Generic;
using Lean;
using UnityEngine;
using UnityEngine.UI;

namespace Car
{
    public class Car : MonoBehaviour
    {
        //车灯
        public GameObject Light;
        //车灯开关  
        //行驶
        public bool isLight = false, isRun = false;
        public bool isOpen = false;
        //车轮
        public GameObject[] Luntai;
        //火炉
        public GameObject SteamMobile;
        public float RunSpeed = 10f;
        public Button go;
        public Button openlight;
        public Animator ani1, ani2;
        public GameObject road1, road2;
        // Use this for initialization
        void Start()
        {
            go.onClick.AddListener(OnClickgo);
            openlight.onClick.AddListener(OnClicklight);
        }
        /// <summary>
        /// While running, a door click blinks the lights instead of opening the door.
        /// </summary>
        void OnClickdoor1()
        {
            if (isRun)
            {
                StartCoroutine(lighttime());
            }
            else
            {
                ani1.SetBool("isOpen1", !ani1.GetBool("isOpen1"));
            }
        }

        /// <summary>
        /// Flips isLight, then flips it back 0.5 seconds later; Update shows each change, so the
        /// light blinks once.
        /// </summary>
        IEnumerator lighttime()
        {
            isLight = !isLight;
            yield return new WaitForSeconds(0.5f);
            isLight = !isLight;
        }
        void OnClickdoor2()
        {
            if (isRun)
            {
                StartCoroutine(lighttime());
            }
            else
            {
                ani2.SetBool("isOpen2", !ani2.GetBool("isOpen2"));
            }
        }
        void OnClickgo()
        {
            isRun = !isRun;
        }

        void OnClicklight()
        {
            isLight = !isLight;
        }
        // Update is called once per frame
        void Update()
        {
            if (Vector3.Distance(this.gameObject.transform.position, road2.transform.position) <= 3)
            {
                Vector3 pos = road2.transform.position;
                // If road2 is at the origin and the car faces +z, road1 jumps to (0, 0, 72).
                road1.transform.position = pos + this.transform.forward * 72;
            }
            if (Vector3.Distance(this.gameObject.transform.position, road1.transform.position) <= 3)
            {
                Vector3 pos = road1.transform.position;
                road2.transform.position = pos + this.transform.forward * 72;
            }
            //车灯开关
            if (isLight)
            {
                Light.SetActive(true);
            }
            else
            {
                Light.SetActive(false);
            }
            //车是否行进
            if (isRun)
            {
                NavigationCar.runing = true;

                // Every ClickObject on this object is switched off while running and back on when
                // stopped, and this is repeated every frame.
                for (int i = 0; i < this.GetComponents<ClickObject>().Length; i++)
                {
                    this.GetComponents<ClickObject>()[i].enabled = false;
                }
                ani1.SetBool("isOpen1", false);
                ani2.SetBool("isOpen2", false);
                SteamMobile.SetActive(true);
                for (int i = 0; i < Luntai.Length; i++)
                {
                    // Each wheel turns RunSpeed degrees about x per frame rather than per second,
                    // so the wheel speed follows the frame rate.
                    Luntai[i].transform.Rotate(RunSpeed, 0, 0);
                }
            }
            else
            {
                for (int i = 0; i < this.GetComponents<ClickObject>().Length; i++)
                {
                    this.GetComponents<ClickObject>()[i].enabled = true;
                }
                SteamMobile.SetActive(false);
                NavigationCar.runing = false;
            }
        }
    }
}
