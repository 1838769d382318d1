/*
 * Runs a button cooldown. isCool arms it, and the next Update disables the button and fills the
 * image. After that, cooltime and the fill drop each frame until the time reaches 0 and the button
 * is enabled again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zoo
{
    public class Cool : MonoBehaviour
    {

        public float cooltime;
        public float cooltimemax = 7f;
        public Button btn;
        public Image img;
        private bool iscool;
        private float time;
        private bool ret = false;
        // Use this for initialization
        void Start()
        {
            cooltime = cooltimemax;
        }

        // Update is called once per frame
        void Update()
        {

            if (iscool)
            {
                // ret makes this reset run once per isCool call, so calling isCool mid-cooldown
                // restarts from the full time.
                if (ret)
                {
                    btn.interactable = false;  //开始冷却
                    ret = false;
                    img.fillAmount = 1;
                    cooltime = cooltimemax;
                }
                cooltime -= Time.deltaTime; //减去秒
                // With cooltimemax 7, the fill is 0.5 after 3.5 s.
                img.fillAmount = cooltime / cooltimemax; //实时调用当前冷却时间
                if (cooltime <= 0)
                {
                    iscool = false;     //冷却结束
                    btn.interactable = true;
                }
            }
        }
        public void isCool()
        {
            iscool = true;//调用冷却
            ret = true;
        }
    }
}
