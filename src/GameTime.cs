/*
 * Counts timer down by frame time, shows it as HH:MM:SS, and ends the game once it goes negative.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class GameTime : MonoBehaviour
{
    int hour;
    int minute;
    int second;
    public GameObject txets;
    public GameObject gameover;
    private void Update()
    {
        // Split from whole seconds before the decrement; e.g. 3725.4 gives 1, 2 and 5 and shows
        // 01:02:05.
        hour = (int)timer / 3600;  // 计算小时  1小时 = 3600秒(分：秒)
        minute = ((int)timer - hour * 3600) / 60;//计算分钟        
        second = ((int)timer) - (hour * 3600) - minute * 60;//计算秒                                                                   

        if (timer >= 0)
        {
            timer -= Time.deltaTime;
            txets.GetComponent<Text>().text = string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);
        }
        else
        {
            // Runs every frame after expiry, since timer stays negative; GameOver sets the shared
            // flag that other scripts poll.
            GameOver();
        }

    }
    public float timer = 10;
    public void GameOver()
    {
        txets.GetComponent<Text>().text = "Gameover";
        GameManger.gameOverAlready = true;
        if (gameover != null)
        {
            gameover.SetActive(true);

        }
    }
}
