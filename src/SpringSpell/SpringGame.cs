/*
 * Shows the recognized character and plays the outcome. A match with CorrectText plays the win
 * effects, flashes the material between black and write, then plays the video on the main camera.
 * A mismatch plays the defeat effects, flashes red and clears all strokes. WebApiCon calls
 * WaitforBack after each recognition request, and the static instance lets DrawLine and WebApiCon
 * reach this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace SpringSpell
{

    public class SpringGame : MonoBehaviour
    {
        public string CorrectText;
        public ParticleSystem wineff;
        public ParticleSystem defateeff;
        public static SpringGame instance;
        public AudioSource win;
        public AudioSource defate;

        public AudioSource beijing;
        public Text backtext;
        public Text Warntext;
        public Material m;
        public Texture write;
        public Texture black;
        public Texture red;
        public VideoPlayer video;

        // Use this for initialization
        void Start()
        {
            instance = this;
            m.mainTexture = red;
        }

        public void WaitforBack()
        {
            // An empty BackWord means nothing was recognized, and only the warning text changes.
            if (WebApiCon.instance.BackWord != string.Empty)
            {
                Warntext.text = "你写的是";
                backtext.text = WebApiCon.instance.BackWord;
                StartCoroutine(Wait(WebApiCon.instance.BackWord));
            }
            else
            {
                Warntext.text = "没有识别出来哦";

            }
        }
        IEnumerator Wait(string back)
        {
            bool bo = false;
            if (back == CorrectText)
            {
                bo = true;
            }
            else
            {
                bo = false;
            }
            // Yielding a non-null value waits one frame before the effects start.
            yield return bo;
            if (bo)
            {
                wineff.Play();
                beijing.enabled = false;
                win.Play();
                // Three black and write alternations, 0.1 s apart, ending on write.
                m.mainTexture = black;
                yield return new WaitForSeconds(0.1f);
                m.mainTexture = write;
                yield return new WaitForSeconds(0.1f);
                m.mainTexture = black;
                yield return new WaitForSeconds(0.1f);
                m.mainTexture = write;
                yield return new WaitForSeconds(0.1f);
                m.mainTexture = black;
                yield return new WaitForSeconds(0.1f);
                m.mainTexture = write;

                video.targetCamera = Camera.main;

                video.Play();


            }
            else
            {

                defateeff.Play();
                defate.Play();
                // Two full red and write flashes 0.1 s apart; the last red is replaced by write in
                // the same frame.
                m.mainTexture = red;
                yield return new WaitForSeconds(0.1f);
                m.mainTexture = write;
                yield return new WaitForSeconds(0.1f);
                m.mainTexture = red;
                yield return new WaitForSeconds(0.1f);
                m.mainTexture = write;
                yield return new WaitForSeconds(0.1f);
                m.mainTexture = red;
                // DrawLine must sit on this same GameObject, since its strokes are cleared through
                // GetComponent.
                DrawLine draw = GetComponent<DrawLine>();
                draw.DeleteAllLine();
                m.mainTexture = write;
            }
        }


    }
}
