/*
 * Drives the hammer. After a 2-second warm-up, each left press fires the go trigger and casts a
 * ray. If the ray hits an object whose name contains egg while the base layer is idle, the hammer
 * jumps to that Egg's cc point, returns one second later, and the egg's strike count rises. On the
 * second strike it reports a win, spawns a copy of dis at the egg and hides the egg.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Egg
{
    public class EggsHammer : MonoBehaviour
    {
        Animator ani;
        Vector3 po;     //锤子原来的坐标
        Quaternion ro;
        public GameObject dis;     //小鸡特效
        float t;        //锤击计时器
        GameObject eff;     //小鸡特效

        void Start()
        {
            ani = GetComponent<Animator>();
            // The collider starts disabled; only On and Off change it.
            GetComponent<Collider>().enabled = false;

        }
        void Update()
        {
            t += Time.deltaTime;

            // t keeps growing after the first 2 s, so this check blocks input only at the start.
            if (t < 2)
            {
                return;
            }

            if (Input.GetMouseButtonDown(0))
            {
                ani.SetTrigger("go");

                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                RaycastHit hit;

                if (Physics.Raycast(ray, out hit))
                {
                    // Strikes count only while the base layer is in idle, so presses made during a
                    // swing do not move the hammer.
                    AnimatorStateInfo info = ani.GetCurrentAnimatorStateInfo(0);
                    if (hit.collider.gameObject.name.Contains("egg") && info.IsName("Base Layer.idle"))
                    {
                        // Stores the position and rotation before the jump so that CC can restore
                        // them one second later.
                        po = gameObject.transform.position;
                        ro = gameObject.transform.rotation;
                        gameObject.transform.position = hit.collider.gameObject.GetComponent<Egg>().cc.gameObject.transform.position;
                        StartCoroutine(CC());
                        hit.collider.gameObject.GetComponent<Egg>().index++;

                        if (hit.collider.gameObject.GetComponent<Egg>().index >= 2)
                        {
                            Winners.Instance.GetWin();  //蛋被锤击次数足够，游戏胜利
                            eff = Instantiate(dis, hit.collider.gameObject.transform.position, Quaternion.identity);
                            eff.SetActive(true);
                            hit.collider.gameObject.SetActive(false);

                        }


                    }
                }
            }
        }
        IEnumerator ti()
        {
            yield return new WaitForSeconds(0.5f);
            eff.SetActive(true);
        }
        IEnumerator CC()
        {
            yield return new WaitForSeconds(1f);
            transform.position = po;
            transform.rotation = ro;
        }

        IEnumerator time()
        {
            yield return new WaitForSeconds(1f);
            Off();
        }

        void On()
        {
            GetComponent<Collider>().enabled = true;
        }

        void Off()
        {
            GetComponent<Collider>().enabled = false;
        }
    }
}
