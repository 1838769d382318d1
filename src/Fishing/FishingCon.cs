/*
 * Runs the fishing cannon while the game is not over. Each left press casts a ray from cam and,
 * unless it hits something whose name contains Net or Button, spawns the current level's net at
 * the hit point, turns the cannon toward it and spends power nets. Running out calls GameOver and
 * sets the shared flag. powerjia and powerjian step the level within 1–5 and swap both cannon
 * sprites.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Fishing
{
    public class FishingCon : MonoBehaviour
    {
        public GameObject add;  //加分UI
        public Text addtext;    
        public Transform addparent;     //设置加分UI的父物体
        /// <summary>
        /// Indexed by power - 1, so it needs an entry for every level, up to five.
        /// </summary>
        public GameObject[] Net;        //各个等级的渔网
        GameObject targetNet;       //当前等级渔网
        public Text textNet;        //渔网UIText
        public Text GameoverText;   //结算UIText
        public int power = 1;   //当前渔网等级
        public int Nets = 100;  //渔网数量
        public GameObject paoImage;     //炮口
        public Camera cam;      //UI摄像机
        public GameObject aa;       //炮口注视向量
        public Image pao1;      //炮图片
        public Image pao2;      //炮图片
        public Animator[] over;     //Flash图片
        /// <summary>
        /// Also indexed by power - 1, so it needs five sprites.
        /// </summary>
        public Sprite[] paoSprite;      //枪支UI
        void Start()
        {

        }
        void Update()
        {
            if (GameManger.gameOverAlready)     //游戏胜利、游戏失败
            {
                return;
            }

            targetNet = Net[power - 1];

            if (Input.GetMouseButtonDown(0))    //点击屏幕，生成渔网
            {

                Ray ray = cam.ScreenPointToRay(Input.mousePosition);

                RaycastHit hit;

                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider.gameObject.name.Contains("Net") || hit.collider.gameObject.name.Contains("Button"))
                    {
                        return;
                    }
                    GameObject g = Instantiate(targetNet, hit.point, Quaternion.identity);

                    Vector3 d = hit.point;
                    // aa keeps its own z, so the cannon turns within that plane.
                    d.z = aa.transform.position.z;

                    aa.transform.position = d;

                    paoImage.transform.LookAt(aa.transform);
                    // The cost scales with the level: with 100 nets at power 3, one shot leaves
                    // 97.
                    Nets -= power;
                    textNet.text = Nets.ToString();

                    // Nets can drop below zero (2 nets at power 5 becomes -3), so the label is
                    // forced to 0.
                    if (Nets <= 0)
                    {
                        textNet.text = "0";     //渔网少于0，游戏失败
                        GameOver();
                        GameManger.gameOverAlready = true;
                    }
                }
            }
        }

        public void GameOver()
        {
            for (int i = 0; i < over.Length; i++)
            {
                over[i].SetTrigger("gameover");
            }
            GameoverText.text = "Game Over";
        }

        public void powerjia()      //提高渔网等级
        {
            power++;
            if (power >= 5)
            {
                power = 5;
            }
            pao1.sprite = paoSprite[power - 1];
            pao2.sprite = paoSprite[power - 1];

        }
        public void powerjian()     //降低渔网等级
        {
            power--;

            if (power <= 1)
            {
                power = 1;
            }
            pao1.sprite = paoSprite[power - 1];
            pao2.sprite = paoSprite[power - 1];
        }
    }
}
