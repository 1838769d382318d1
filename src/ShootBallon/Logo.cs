/*
 * Every frame, the first Image found on or under each ball gets a randomly picked sprite from
 * logo, so the images keep changing; nothing happens while logo is empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ShootBallon
{
    public class Logo : MonoBehaviour
    {

        public Sprite[] logo;
        public GameObject[] ball;
        private int r;
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            for (int i = 0; i < ball.Length; i++)
            {
                if (logo.Length > 0)
                {
                    r = UnityEngine.Random.Range(0, logo.Length);
                    ball[i].GetComponentInChildren<Image>().sprite = logo[r];
                }
            }
        }
    }
}
