/*
 * Gives a brick a hit count shown on a camera-facing TextMesh. Each hit by the flying ball lowers
 * the count and resets the ball's drag. At zero the brick leaves the BallPlay game lists and is
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Tanqiu
{
    public class EnterSource : MonoBehaviour
    {
        public TextMesh text;
        public int Source = 1;
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            text.transform.rotation = Camera.main.transform.rotation;
            text.text = Source.ToString();
        }
        void OnCollisionEnter(Collision collision)
        {
            if (collision.gameObject.layer == 10)
            {
                collision.gameObject.GetComponent<Rigidbody>().drag = 0;
                Source--;
            }
            if (Source <= 0)
            {
                collision.gameObject.GetComponent<BallPlay>().game.Remove(gameObject);
                // Also removed from TanqiuPlayer's list, so the win check sees it gone.
                GameObject.Find("TanqiuPlayer").GetComponent<BallPlay>().game.Remove(gameObject);
                Destroy(gameObject);

            }
        }
    }
}
