/*
 * Runs the bounce game: Start scatters five or six random bricks, the ball is aimed by dragging to
 * turn line and launched on release, and it returns to the launcher after repeated layer 8 hits.
 * The game ends in one of two ways. The win object appears once game is empty, as EnterSource
 * removes destroyed bricks, or the game stops after six returns.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Tanqiu
{
    public class BallPlay : MonoBehaviour
    {
        Rigidbody rig;
        public GameObject line;
        public GameObject[] prefab;
        public int index;
        public GameObject win;
        public List<GameObject> game = new List<GameObject>();

        void Start()
        {

            rig = GetComponent<Rigidbody>();
            GameManger.gameOverAlready = false;

            int random = UnityEngine.Random.Range(5, 7);
            for (int i = 0; i < random; i++)
            {
                GameObject go = Instantiate(prefab[UnityEngine.Random.Range(0, prefab.Length)],
                                   new Vector3(UnityEngine.Random.Range(-5, 5), UnityEngine.Random.Range(3, -5), 14.5f),
                                   Quaternion.identity);
                game.Add(go);

                go.transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, 180));
                // Each earlier brick within 1 unit of the new one is pushed up 2 units.
                for (int j = 0; j < i; j++)
                {
                    if (Vector3.Distance(game[i].transform.position, game[j].transform.position) < 1)
                    {
                        game[j].transform.position += Vector3.up * 2;
                    }
                }
            }

        }

        // Update is called once per frame
        void Update()
        {
            if (game.Count <= 0)
            {
                GameManger.gameOverAlready = true;
                win.SetActive(true);
            }
            if (GameManger.gameOverAlready)
            {
                rig.isKinematic = true;
                return;
            }
            // Layer 9 is the aiming state, and layer 10 is the flying state that EnterSource
            // counts as a hit.
            if (gameObject.layer == 9)
            {
                rig.isKinematic = true;
                if (Input.GetMouseButton(0))
                {
                    line.SetActive(true);
                    float x = Input.GetAxis("Mouse X");
                    line.transform.Rotate(0, 0, -x);
                }
                if (Input.GetMouseButtonUp(0))
                {
                    line.SetActive(false);
                    gameObject.layer = 10;
                    rig.isKinematic = false;
                    // The horizontal push grows as line turns away from 180 degrees. At 150 the
                    // impulse is (3, -6, 0) times 5, which is (15, -30, 0); at 180 the ball goes
                    // straight down.
                    var power = new Vector3((180 - line.transform.rotation.eulerAngles.z) / 10, -6, 0);
                    print(power);
                    rig.AddForce(power * 5, ForceMode.Impulse);
                }

            }



        }

        void OnCollisionEnter(Collision collision)
        {
            if (collision.gameObject.layer == 8)
            {
                rig.drag += 0.25f;
                // Four layer 8 hits in a row reach drag 1; EnterSource resets drag to 0 on a brick
                // hit, so only uninterrupted hits count.
                if (rig.drag >= 1)
                {
                    index++;
                    // The sixth return sets index to 6 and ends the game.
                    if (index > 5)
                    {
                        print("over");
                        GameManger.gameOverAlready = true;
                    }
                    Init();
                }
            }


        }

        public void Init()
        {
            transform.position = line.transform.position;
            rig.drag = 0;
            gameObject.layer = 9;
        }
    }
}
