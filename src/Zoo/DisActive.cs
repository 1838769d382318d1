/*
 * Hides its own GameObject once it has been active for more than distime seconds, and zeroes the
 * timer so the next activation waits the full delay again.
 */
using UnityEngine;

namespace Zoo
{
    public class DisActive : MonoBehaviour
    {
        /// <summary>
        /// 记录时间
        /// </summary>
        private float time;
        /// <summary>
        /// 延迟时间
        /// </summary>
        public float distime = 1;
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            time += Time.deltaTime;
            if (time > distime)
            {
                time = 0;
                this.gameObject.SetActive(false);
            }
        }
    }
}
