/*
 * Drives a pet's growth every frame. Update reads GrowthProperties, writes the growth number and
 * muscle fill to the UI, maps growth points to a GrowthStage and a slider fraction, then calls
 * that stage's virtual method, which picks the visible model from ModelList. Either Feed overload
 * spends 25 of one GameManager currency and adds muscle and growth, and the next Update turns that
 * into a new stage. Clicks on the pet are counted in index, and Update shows the heart after five.
 * Subclasses override the stage methods to change what each stage does.
 */
using CymeRio;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Zoo
{
    public class AnimalBase : MonoBehaviour
    {
        /// <summary>
        /// Update assigns these by the GrowthValues ranges noted beside each value, not by the
        /// enum's numeric values.
        /// </summary>
        public enum GrowthStage
        {
            孵化期,     //0
            初生期,      //0-1000
            幼年期,      //1000-10000
            少年期,      //10000-20000
            青年期,      //20000-30000
            成熟期       //30000
        }

        /// <summary>
        /// 生长阶段
        /// </summary>
        public GrowthStage growthstage;
        /// <summary>
        /// 生长属性
        /// </summary>
        public GrowthProperties Properties;
        public Image Muscle;//肌肉图片
        public Slider growthSlider;  //生长滑动条
        public GameObject grows;    //滑动条拖动
        public Text growthText;//生长状态文本
        public GameObject heart;
        public Animator ani;
        public List<GameObject> ModelList;
        public GameObject Model;
        public GameObject water;
        public Animator food;
        public Animator Textani;
        
        /// <summary>
        /// 记载状态
        /// </summary>
        private bool play=true;
        /// <summary>
        /// 宠物动画
        /// </summary>
        private Animator petani;
        
        /// <summary>
        /// OnMouseDown raises this by one per click; Update resets it to 0 when it reaches 5.
        /// </summary>
        public int index = 0;

        void Start()
        {
            // A new object starts at 1000 growth and 0 muscle, which Update places in 幼年期. petani
            // is this object's own Animator, separate from ani on the current Model.
            Properties = new GrowthProperties();
            petani = GetComponent<Animator>();
        }
        
        void Update()
        {
            growthText.text = Properties.GrowthValues.ToString();
            // This is float division: 50 muscle fills half the image. Unity clamps fillAmount to
            // 0–1, so 100 or more shows full.
            Muscle.fillAmount = Properties.MuscleValues / 100;

            // The stage switch runs later in this Update, so this shows the Model chosen in the
            // previous frame.
            for (int i = 0; i < ModelList.Count; i++)
            {
                if (ModelList[i]!=Model)
                {
                    ModelList[i].SetActive(false);
                }
                else
                {
                    ModelList[i].SetActive(true);
                }
            }
            #region 设置生长成长阶段
            // Exactly 0 lands here, so the next branch only gets values above 0.
            if (Properties.GrowthValues <= 0)
            {
                growthstage = GrowthStage.孵化期;
            }
            //初生期
            else if (Properties.GrowthValues >= 0 && Properties.GrowthValues < 1000)
            {
                // Each stage fills a quarter of the slider with its own divisor: 999 gives about
                // 0.25 here, and 1000 gives 0.275 in the next branch.
                growthSlider.value = Properties.GrowthValues / 4000;
                //设置生长圆圈的比例值
                grows.transform.localScale = new Vector2(growthSlider.value, 1);
                growthstage = GrowthStage.初生期;
                                
            }
            //幼年期
            else if (Properties.GrowthValues >= 1000 && Properties.GrowthValues < 10000)
            {
                growthSlider.value = 0.25f + Properties.GrowthValues / 40000;
                grows.transform.localScale = new Vector2(growthSlider.value, 1);
                growthstage = GrowthStage.幼年期;
            }
            //少年期
            else if (Properties.GrowthValues >= 10000 && Properties.GrowthValues < 20000)
            {
                // For example, 10000 gives 0.625 and 19999 gives about 0.75.
                growthSlider.value= 0.5f + Properties.GrowthValues / 80000;
                grows.transform.localScale = new Vector2(growthSlider.value, 1);
                growthstage = GrowthStage.少年期;

            }
            //青年期
            else if (Properties.GrowthValues >= 20000 && Properties.GrowthValues < 30000)
            {
                // For example, 20000 gives about 0.917 and 29999 gives about 1.
                growthSlider.value = 0.75f + Properties.GrowthValues / 120000;
                grows.transform.localScale = new Vector2(growthSlider.value, 1);
                growthstage = GrowthStage.青年期;

            }
            //成熟期
            else if (Properties.GrowthValues >= 30000)
            {
                growthSlider.value = 1;
                grows.transform.localScale = new Vector2(1, 1);
                growthstage = GrowthStage.成熟期;
                                
            }
            #endregion
            // Runs every frame, so the stage methods must cope with repeated calls.
            switch (growthstage)
            {
                case GrowthStage.孵化期:
                    HatchingPeriod();
                    break;
                case GrowthStage.初生期:
                    Nascent();
                    break;
                case GrowthStage.幼年期:
                    Infancy();
                    break;
                case GrowthStage.少年期:
                    Boyhood();
                    break;
                case GrowthStage.青年期:
                    Adolescence();
                    break;
                case GrowthStage.成熟期:
                    Adulthood();
                    break;
                default:
                    break;
            }
            // Five clicks reset the count and activate the heart; this class never deactivates it.
            if (index >= 5)
            {
                index = 0;
                Eggs();
            }
            // Feed triggers "eat" on ani, so it needs at least one Update to have run after Model
            // is set.
            ani = Model.GetComponent<Animator>();
        }
        #region 生长状态虚方法
        //孵化期         
        public virtual void HatchingPeriod()
        {

        }
        public virtual void Nascent()
        {
            
        }
        //幼年期
        public virtual void Infancy()
        {
            // Indices 0 to 3 serve the four later stages, so ModelList needs four entries by the
            // time growth reaches 30000.
            Model = ModelList[0];
        }
        //少年期
        public virtual void Boyhood()
        {
            // These bools are only ever set to true here, so each stage's text state stays on once
            // it is reached.
            Textani.SetBool("text", true);
            Model = ModelList[1];
        }
        //青年期
        public virtual void Adolescence()
        {
            Textani.SetBool("text1", true);
            Model = ModelList[2];
        }
        //成熟期
        public virtual void Adulthood()
        {
            Textani.SetBool("text2", true);
            Model = ModelList[3];
        }
        #endregion
        /// <summary>
        /// 爱心结合
        /// </summary>
        public virtual void Eggs()
        {
            heart.SetActive(true);
        }
        /// <summary>
        /// 萌宠喂食
        /// </summary>
        public virtual void Feed(bool x)
        {
            // Charges chongwubi; the parameterless overload does the same but charges jifen.
            // Starting from 1000 growth, one feed gives 6000 (still 幼年期, slider 0.4) and a second
            // gives 11000 (少年期, slider 0.6375).
            GameManager.instance.chongwubi -= 25;
            food.SetTrigger("feed");
            Properties.MuscleValues += 50;
            Properties.GrowthValues += 5000;
            // Enabled first because clicks may have turned petani off, and a disabled Animator
            // would not play the trigger.
            petani.enabled = true;
            ani.SetTrigger("eat");
            petani.SetTrigger("eat");
            // FeedFish shows the water object 1.45 s later; this class never hides it again.
            StartCoroutine(FeedFish());
        }
        public virtual void Feed()
        {
            GameManager.instance.jifen -= 25;
            food.SetTrigger("feed");
            Properties.MuscleValues += 50;
            Properties.GrowthValues += 5000;
            petani.enabled = true;
            ani.SetTrigger("eat");
            petani.SetTrigger("eat");
            StartCoroutine(FeedFish());
        }
        IEnumerator FeedFish()
        {
            yield return new WaitForSeconds(1.45f);
            water.SetActive(true);
        }
        /// <summary>
        /// Needs a Collider on this object. Each click also toggles petani, pausing or resuming the
        /// pet's own animation.
        /// </summary>
        private void OnMouseDown()
        {
            index++;
            petani.enabled = !petani.enabled;
        }
    }
}
