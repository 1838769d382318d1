/*
 * Fires arrows on the F key or a new touch, with a short cooldown between shots, and hides the
 * decoy arrow briefly to show a reload.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace ShootBallon
{
    public class Shoot : MonoBehaviour
    {
        public GameObject arrowPrefab;
        public GameObject arrowSpawn;
        public GameObject decoyArrow;
        public Animator trigger;
        public int shootSpeed = 10000;
        /// <summary>
        /// True during the cooldown; time counts up while it is set.
        /// </summary>
        private bool jishi = false;
        public float waittime = 0.1f;
        private float time;
        // Update is called once per frame
        void Update()
        {
            if (jishi)
            {
                time += Time.deltaTime;
                // With waittime 0.1, a shot is allowed again on the first frame after 0.1 s has
                // accumulated, and the input check below runs in that same frame.
                if (time >waittime)
                {
                    time = 0;
                    jishi = false;
                }
            }
            if (!jishi)
            {
                // && binds tighter than ||, so this reads as F pressed, or a touch whose first
                // finger has just begun.
                if (Input.GetKeyDown(KeyCode.F) || Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    jishi = true;
                    GameObject tempArrow = Instantiate(arrowPrefab,
                                                       arrowSpawn.transform.position,
                                                       arrowSpawn.transform.rotation);
                    Rigidbody tempRigida = tempArrow.GetComponent<Rigidbody>();
                    tempRigida.AddForce(arrowSpawn.transform.forward * shootSpeed);

                    decoyArrow.SetActive(false);
                    trigger.SetTrigger("arrow");
                    StartCoroutine(Reload());

                }

            }
        }

        private IEnumerator Reload()
        {
            yield return new WaitForSeconds(0.1f);
            decoyArrow.SetActive(true);
        }

    }
}
