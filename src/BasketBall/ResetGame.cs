/*
 * Restarts a round when the shared ResetActive flag is raised. It restores the timer to time,
 * zeroes the goal score, drops the shooter's current ball and puts it back in the Charging state.
 */
using UnityEngine;
using System.Collections;

namespace BasketBall
{
    public class ResetGame : MonoBehaviour
    {
        //時間を
        public Timer timer;
        //得点
        public GoalArea goalArea;
        //シュート管理
        public Shooter shooter;
        //次のゲームまでの時間を
        public float time = 100;
        public float waittime = 0.2f;
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            if (ResetActive.instance.ResetGame)
            {
                // Clearing the flag before Initialize keeps the reset from running again on the
                // next frame.
                ResetActive.instance.ResetGame = false;
                Initialize();
            }
        }

        public void Initialize()
        {
            ResetActive.instance.OffActive();
            // ResetActive is switched off here, and the coroutine switches it back on after
            // waittime seconds, 0.2 by default.
            StartCoroutine(waitforReset());

            //手動終了
            GameManger.gameOverAlready = false;
            timer.timer = time;
            goalArea.score = 0;
            shooter.objBall = null;
            shooter.state = Shooter.ShotState.Charging;
           
        }
        IEnumerator waitforReset()
        {
            yield return new WaitForSeconds(waittime);
            ResetActive.instance.OnActive();

        }
    }   
}
