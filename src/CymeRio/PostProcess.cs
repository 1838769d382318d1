/*
 * Copies each rendered camera frame to the output and, on the next frame after pic() is called,
 * saves that frame through CymeRio.Util.savepic and clears the request. Between startrec() and
 * stoprec(), every frame also goes to the AR recorder, if ARBuilder has one.
 */
using EasyAR;
using UnityEngine;

namespace CymeRio
{
    [RequireComponent(typeof(Camera))]
    public class PostProcess : MonoBehaviour
    {

        Object thisLock = new Object();

        bool makepic;
        bool updatemedialib;
        string filename;
        bool showhint = true;
        void OnRenderImage(RenderTexture src, RenderTexture dest)
        {
            // The blit runs first, so the screen shows the frame whether or not it is saved or
            // recorded.
            Graphics.Blit(src, dest);
            if (makepic)
            {
                lock (thisLock)
                {
                    CymeRio.Util.savepic(src, filename, updatemedialib, showhint);
                    // The request is reset after saving, so one pic() call gives one picture.
                    // showhint returns to true.
                    makepic = false;
                    filename = string.Empty;
                    showhint = true;
                }
            }

            if (recing)
            {
                 if (ARBuilder.Instance.RecorderBehaviour)
                {
                    ARBuilder.Instance.RecorderBehaviour.RecordFrame(src);
                }
            }
        }

        public void pic(string filename,bool updatemedialib,bool showhint)
        {
            makepic = true;
            this.filename = filename;
            this.updatemedialib = updatemedialib;
            this.showhint = showhint;
        }

        private bool recing;

        public void startrec()
        {
            recing = true;
        }

        public void stoprec()
        {
            recing = false;         
        }
    }
}
