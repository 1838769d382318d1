/*
 * Its one public method, IOSQuit, only calls Util._exit; Start and Update do nothing.
 */
using UnityEngine;
using CymeRio;

namespace Zoo
{
    public class SendtoIOS : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
        public void IOSQuit()
        {
            Util._exit();
        }
    }
}
