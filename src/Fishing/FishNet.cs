/*
 * A spawned net that lives 0.5 s and tries to catch each Fish it touches. If powerindex is at
 * least the fish's level, the catch succeeds when a roll of 0–9 is below rdayu; otherwise the roll
 * must be below rxiaoyu. A catch spawns eff, passes the level to the GetScore on FishScore, shows
 * a floating add label and destroys the fish.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Fishing
{
    public class FishNet : MonoBehaviour
    {
        public int powerindex = 1;      //渔网等级
        public int rdayu = 4;       //渔网等级足够时的捕获几率
        public int rxiaoyu = 1;     //渔网等级不足时的捕获几率
        public GameObject eff;      //渔网命中特效
        public GameObject Score;        //分数UI
        FishingCon gamecon;
        int r;
        void Start()
        {
            // Needs objects named GameManager (with FishingCon) and FishScore in the scene. The
            // public Score field is overwritten here.
            gamecon = GameObject.Find("GameManager").GetComponent<FishingCon>();
            Score = GameObject.Find("FishScore");
            Destroy(gameObject, 0.5f);
        }

        void Update()
        {

        }

        void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.name.Contains("Fish"))
            {
                // Objects whose name contains Fish but that have no Fish component are ignored.
                if (other.gameObject.GetComponent<Fish>() == null)
                {
                    return;
                }
                //渔网等级不低于鱼的等级时，判断是否捕鱼成功
                if (powerindex >= other.gameObject.GetComponent<Fish>().level)
                {

                    // Random.Range(0, 10) yields 0–9, so rdayu 4 gives 4-in-10 odds and rxiaoyu 1
                    // gives 1-in-10.
                    r = Random.Range(0, 10);

                    if (r < rdayu)
                    {
                        Instantiate(eff, other.gameObject.transform.position, Quaternion.identity);
                        // getsco is set before Score() runs on the same GetScore.
                        Score.GetComponent<GetScore>().getsco = other.gameObject.GetComponent<Fish>().level;
                        OnAddScore(other.gameObject.GetComponent<Fish>());
                        Score.GetComponent<GetScore>().Score();
                        Destroy(other.gameObject);
                    }
                }
                else
                {
                    //渔网等级低于鱼的等级时，判断是否捕鱼成功
                    r = Random.Range(0, 10);

                    if (r < rxiaoyu)
                    {
                        Instantiate(eff, other.gameObject.transform.position, Quaternion.identity);
                        Score.GetComponent<GetScore>().getsco = other.gameObject.GetComponent<Fish>().level;
                        OnAddScore(other.gameObject.GetComponent<Fish>());
                        Score.GetComponent<GetScore>().Score();
                        Destroy(other.gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the level into addtext, then clones gamecon.add under addparent, copying the
        /// template's scale and position.
        /// </summary>
        void OnAddScore(Fish other)
        {
            gamecon.addtext.text = other.level.ToString();
            GameObject a = Instantiate(gamecon.add);
            a.transform.SetParent(gamecon.addparent);
            a.transform.localScale = gamecon.add.transform.localScale;
            a.transform.position = gamecon.add.transform.position;
            a.SetActive(true);

        }
    }
}
