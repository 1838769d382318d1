/*
 * Holds the two currencies, chongwubi and jifen, each starting at 3000. It shows them in two Text
 * fields every frame and publishes itself as instance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zoo
{
    public class GameManager : MonoBehaviour
    {
        public static GameManager instance;
        public Text chongwubitext;
        public Text jifentext;

        public int chongwubi= 3000;
        public int jifen = 3000;
        // Use this for initialization
        void Start()
        {
            // instance stays null until this Start has run.
            instance = this;
        }

        // Update is called once per frame
        void Update()
        {
            chongwubitext.text = chongwubi.ToString();
            jifentext.text = jifen.ToString();
        }
    }
}
