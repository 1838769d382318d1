/*
 * Counts timer down by each frame's time and shows the remaining whole seconds as hh:mm:ss in a UI
 * Text. Once timer drops below zero, it writes Gameover and sets the global game-over flag on
 * every frame until ResetGame restores timer.
 */
using UnityEngine;

namespace BasketBall
{
    public class Timer : MonoBehaviour
    {
        int hour;
        int minute;
        int second;
        //アデバンテージで導入するタイムを管理するクラス
        public float timer = 10;
        //タイムを表示するテキスト
        public GameObject txets;
        //さっきのシュート関連のスクリプトを入れる
        Shooter shooter;
        // Use this for initialization
        void Start()
        {
            shooter = GetComponent<Shooter>();

        }

        // Update is called once per frame
        void Update()
        {
            //秒を時間に変える
            hour = (int)timer / 3600; // 時間の計算 int型の場合小数点以下は切り捨てられます
            // For example, timer 3725.4 truncates to 3725, which gives hour 1, minute (3725 -
            // 3600) / 60 = 2 and second 5, shown as 01:02:05.
            minute = ((int)timer - hour * 3600) / 60; // 分の計算
            second = (int)timer - hour * 3600 - minute * 60; // 秒の計算


            //時間管理
            if (timer >= 0)
            {
                timer -= Time.deltaTime;
                //表示するテキストに格納する
                txets.GetComponent<UnityEngine.UI.Text>().text = string.Format("{0:D2}" + ":" + "{1:D2}" + ":" + "{2:D2}", hour, minute, second);
            }
            else
            {
                //ゲームオーバー
                GameOver();
            }
        }


        void GameOver()
        {
            //一応表記
            txets.GetComponent<UnityEngine.UI.Text>().text = "Gameover";
            GameManger.gameOverAlready = true;
        }
    }
}
