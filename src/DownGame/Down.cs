/*
 * Runs a timed catch round. A countdown of Gametime seconds spawns copies of the down or up
 * templates at random intervals. A held object whose name contains Baoxiang follows the pointer
 * along x, and trigger contacts on this object raise or lower Score. At zero it shows gameove with
 * the score text and stops ani. The static index, raised or reset by Trandown, sets the value of
 * each pickup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DownGame
{
    public class Down : MonoBehaviour
    {

        public GameObject down;     //往下掉落物体
        public GameObject up;       //往上冲刺物体
        public int Score;       //设置分数
        public Text sco;        //得分UIText
        public Text ti;     //时间UIText
        float rantime;      //随机生成间隔
        float tim;      //生成计时器
        public float Gametime = 30f;
        public GameObject gameove;      //结算页面
        public Animator ani;        //flash动画
        public Text overtext;   //结算页面UIText
        public GameObject target;       //触摸碰撞的物体
        public ParticleSystem jia;      //加分粒子
        public ParticleSystem jian;     //减分粒子

        public static bool Hit = false;
        /// <summary>
        /// Shared streak counter written by Trandown. Above 2, a jinbi pickup is worth 2 points
        /// instead of 1.
        /// </summary>
        public static int index;
        void Start()
        {
            // The scene templates stay hidden; only their Instantiate copies are shown.
            down.SetActive(false);
            up.SetActive(false);
        }
        void Update()
        {
            tim += Time.deltaTime;

            Gametime -= Time.deltaTime;
           
            if (Gametime <= 0)
            {

                ti.text = "0";
                gameove.SetActive(true);
                ani.enabled = false;
                overtext.text = sco.text;

            }
            else
            {
                ti.text = Gametime.ToString();

                // Shortens the spawn gap as time runs out. With 30 s left, ran is 1, so the gap
                // falls in 0.3–2 s. With 3 s left, ran is 0.1, giving 0.3–1.1 s.
                float ran = Gametime / 30;

                // A new bound is drawn every frame, not once per spawn.
                rantime = Random.Range(0.3f, 1f + ran);
                if (tim > rantime)
                {
                    tim = 0;

                    // Integer Random.Range excludes the upper bound, so rana is 0 or 1 with equal
                    // odds.
                    int rana = Random.Range(0, 2);

                    if (rana == 0)
                    {
                        GameObject p = Instantiate(down, down.transform.position, down.transform.rotation);
                        p.SetActive(true);
                        p.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

                    }
                    if (rana == 1)
                    {
                        GameObject p = Instantiate(up, up.transform.position, up.transform.rotation);
                        p.SetActive(true);
                        p.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                    }

                }

                sco.text = Score.ToString();



                if (Input.GetMouseButton(0))
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;

                    if (Physics.Raycast(ray, out hit))
                    {
                        // Only objects whose name contains Baoxiang can be grabbed. The last one
                        // hit while the button is held stays the target.
                        if (hit.collider.gameObject.name.Contains("Baoxiang"))
                        {
                            target = hit.collider.gameObject;
                        }
                    }

                }
                if (Input.GetMouseButtonUp(0))
                {
                    target = null;
                }

                if (target != null)
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;

                    if (Physics.Raycast(ray, out hit))
                    {
                        // Only x follows the pointer's hit point; y and z are kept, so the object
                        // stays on its track.
                        target.transform.position = new Vector3(hit.point.x, target.transform.position.y, target.transform.position.z);
                    }
                }


            }
        }

        void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.name.Contains("jinbi"))
            {
                Destroy(other.gameObject);
                jia.Play();

                // For example, index 3 gives +2 and index 2 gives +1.
                if (index > 2)
                {
                    Score = 2 + Score;
                }
                else
                {
                    Score++;
                }
            }


            if (other.gameObject.name.Contains("zhadan"))
            {
                jian.Play();
                Destroy(other.gameObject);
                // A zhadan resets the streak and costs 5 points, so Score can go negative.
                index = 0;
                Score = Score - 5;
            }
        }
    }
}
