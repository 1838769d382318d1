/*
 * Checks the shared ResetActive.instance.ResetGame flag every frame. When it is set, restores the
 * round: the timer goes back to timer, the game-over panel is hidden, both scores are zeroed and
 * the global game-over flag is cleared.
 */
using UnityEngine;
using System.Collections;
namespace Dadishu
{
    public class ResetGame : MonoBehaviour
    {
        public GameTime gametime;
        public GetScore score;
        public GetScore score2;
        public float timer = 10f;
        public float waittime = 0.2f;

        void Update()
        {
            if (ResetActive.instance.ResetGame)
            {
                // Clearing the flag before Initialize makes each request run the reset only once.
                ResetActive.instance.ResetGame = false;
                Initialize();
            }
        }

        public void Initialize()
        {
            ResetActive.instance.OffActive();
            StartCoroutine(waitforReset());
            GameManger.gameOverAlready = false;
            gametime.timer = timer;
            if (gametime.gameover!=null)
            {
                gametime.gameover.SetActive(false);
            }
            score2.score = 0;
            score.score = 0;
        }
        /// <summary>
        /// Calls OnActive waittime seconds after the OffActive that Initialize issues first.
        /// </summary>
        IEnumerator waitforReset()
        {
            yield return  new WaitForSeconds(waittime);
            ResetActive.instance.OnActive();
        }
    }
}
