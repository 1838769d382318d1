/*
 * Runs a placement puzzle: after an intro, the player clicks a piece and then a slot to move the
 * piece there. Each frame, the SpringCube states in list decide the outcome. If the first four are
 * all correct, the win animation plays. If every piece is placed but any is wrong, ResetCube
 * starts: it adds ClickOrTapToExplode to each cube and later puts the cubes back at their recorded
 * start positions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using MeshExplosion;

namespace Spring
{
    public class Spring : MonoBehaviour
    {
        public VideoPlayer v;

        Animator ani;

        GameObject target;
        List<Vector3> pos = new List<Vector3>();
        public List<SpringCube> list;
        public List<GameObject> Cube;

        public static Spring spring;
        /// <summary>
        /// Stays false until the intro wait finishes, blocking all input and checks.
        /// </summary>
        bool started;
        bool go = true;
        bool win;
        bool reset;
        // Use this for initialization
        void Start()
        {

            v.targetCamera = Camera.main;
            spring = this;
            StartCoroutine(wait());
        }
        IEnumerator wait()
        {
            // The 4.3 s wait lets the intro animation play before the Animator is disabled.
            yield return new WaitForSeconds(4.3f);
            ani = gameObject.GetComponent<Animator>();
            ani.enabled = false;
            // Start positions are recorded for the first list.Count cubes, while ResetCube
            // restores them by Cube index, so Cube and list must have the same length.
            for (int i = 0; i < list.Count; i++)
            {
                pos.Add(Cube[i].transform.position);
            }
            started = true;
        }

        IEnumerator ResetCube()
        {
            if (win)
            {
                yield return null;
            }
            //爆破效果

            for (int i = 0; i < Cube.Count; i++)
            {
                if (Cube[i].GetComponent<ClickOrTapToExplode>() == null)
                {
                    Cube[i].AddComponent<ClickOrTapToExplode>();
                }
            }

            yield return new WaitForSeconds(0.5f);

            for (int i = 0; i < Cube.Count; i++)
            {
                Cube[i].GetComponent<ClickOrTapToExplode>().enabled = false;


            }
            yield return new WaitForSeconds(0.5f);

            for (int i = 0; i < Cube.Count; i++)
            {
                Cube[i].transform.position = pos[i];
                Cube[i].SetActive(true);
            }

            yield return new WaitForSeconds(1f);
            for (int i = 0; i < Cube.Count; i++)
            {
                Destroy(Cube[i].GetComponent<ClickOrTapToExplode>());
            }
            reset = false;
        }
        void Win()
        {
            for (int i = 0; i < Cube.Count; i++)
            {
                Destroy(Cube[i].GetComponent<MeshExploder>());
            }

            ani.enabled = true;
            ani.SetTrigger("win");

        }
        // Update is called once per frame
        void Update()
        {

            if (started == false)
            {
                return;
            }


            if (Input.GetMouseButtonDown(0))
            {
                Ray CameraRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(CameraRay, out hit))
                {

                    // A click on layer 10 selects a piece. The same click cannot also place it,
                    // because one raycast hits one collider, so placing needs a second click on a
                    // layer 11 slot.
                    if (hit.collider.gameObject.layer == 10)
                    {
                        target = hit.collider.gameObject;
                    }
                }

            }

            //Respond to mouse clicks and move selected object to new position.
            if (Input.GetMouseButtonDown(0))
            {
                Ray CameraRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(CameraRay, out hit) && target != null)
                {
                    if (hit.collider.gameObject.layer == 11)
                    {
                        target.transform.position = hit.collider.gameObject.transform.position;
                        target = null;
                    }
                }
            }


            go = true;

            // go stays true only if no piece reports 2, meaning every piece sits somewhere.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].x == 2)
                {
                    go = false;
                }
            }
            // A win needs the first four SpringCube entries all at 0, so list must hold at least
            // four.
            if (!win && list[0].x == 0 && list[1].x == 0 && list[2].x == 0 && list[3].x == 0)
            {
                go = false;
                win = true;
                Win();
                return;
            }
            else
            {
                // With all pieces placed but at least one wrong, the reset runs.
                if (go && !win && !reset)
                {
                    reset = true;
                    StartCoroutine(ResetCube());
                }
            }

        }
    }
}
