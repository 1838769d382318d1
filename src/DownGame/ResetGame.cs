/*
 * When the shared ResetActive flag is set, restores the Down component on the same object:
 * Gametime returns to this Gametime, the flash animation is re-enabled, the result page is hidden
 * and Score is zeroed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace DownGame
{
    public class ResetGame : MonoBehaviour
    {
        public float Gametime = 60f;
        public float waittime = 0.2f;
        Down down;
        private void Start()
        {
            // Requires a Down on the same GameObject; Initialize dereferences it.
            down = GetComponent<Down>();
        }
        void Update()
        {
            if (ResetActive.instance.ResetGame)
            {
                ResetActive.instance.ResetGame = false;
                Initialize();
            }
        }

        public void Initialize()
        {
            ResetActive.instance.OffActive();
            StartCoroutine(waitforReset());
            down.Gametime = Gametime;
            down.ani.enabled = true;
            down.gameove.SetActive(false);
            down.Score = 0;
        }
        /// <summary>
        /// Re-activates through ResetActive waittime seconds after Initialize calls OffActive.
        /// </summary>
        IEnumerator waitforReset()
        {
            yield return new WaitForSeconds(waittime);
            ResetActive.instance.OnActive();
        }
    }
}
