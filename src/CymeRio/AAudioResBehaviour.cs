/*
 * Plays an audio clip downloaded for a recognized image target and offers a fix mode that moves
 * the object under Util.mainar.fixPoint, so it can keep playing after the target is lost.
 * OnImageTargetFound makes sure an AudioSource exists, then plays at once for autoplay items or
 * shows the icon. doAction downloads the clip on first use and replays it afterwards. The fix and
 * close handlers register each other through UIButtonMgr; when isAssiter is set by an asset
 * bundle, the fix buttons stay hidden but the handlers are still bound.
 */
using UnityEngine;
using System.Collections;

namespace CymeRio
{
    public class AAudioResBehaviour : AResBehaviour
    {

        public AudioSource music;
        public AudioClip clip;

        public CymeRioImageTargetBehaviour imageBH;

        /// <summary>
        /// Set through setIsAssiter; when true, bindFixaudioButton and HandlerFixaudioButtonClick
        /// leave their buttons hidden.
        /// </summary>
        protected bool isAssiter = false;

        /// <summary>
        /// True between HandlerFixaudioButtonClick and HandlerFixCloseaudioButtonClick.
        /// </summary>
        public bool isinFixMode = false;

        public bool isLoaded = false;

        public override void OnImageTargetFound(CymeRioImageTargetBehaviour behaviour)
        {
            this.imageBH = behaviour;

            // Reuses an existing AudioSource and adds one only when none is present.
            music = GetComponent<AudioSource>();


            if (music == null)
            {
                music = this.gameObject.AddComponent<AudioSource>();
            }



            if ("autoplay".Equals(getCurrentItem().action))
            {
                doAction();
            }
            else
            {
                
                   iconSprite.show();
               
            }


            if ( !UIButtonMgr.isInDialogMode)
            {
                Handheld.Vibrate();
            }
        }

        /// <summary>
        /// Makes sure an AudioSource exists before doAction, which uses music directly.
        /// </summary>
        public void musicPlay()
        {
            music = GetComponent<AudioSource>();

            if (music == null)
            {
                music = this.gameObject.AddComponent<AudioSource>();
            }
            doAction();
        }

        /// <summary>
        /// False hides both audio fix buttons; returns this so it can be chained, as
        /// AAssetBundleResBehaviour does.
        /// </summary>
        public AAudioResBehaviour setIsAssiter(bool val) {
            this.isAssiter = val;
            if (!this.isAssiter) {
                UIButtonMgr.instance.setFixCloseaudioActive(false);
                UIButtonMgr.instance.setFixaudioActive(false);
            }
            return this;
        }

        public void musicPause(){

            if (music != null)
            {
                music.Pause();
            }
        }

        public override void OnImageTargetLost(CymeRioImageTargetBehaviour behaviour)
        {
           
            if (music != null)
            {
                // Outside fix mode, fast view pauses; otherwise a standalone audio, outside dialog
                // mode and not exiting, enters fix mode and keeps playing.
                if ( !isinFixMode){
                    if (Config.isFastView)
                    {
                        music.Pause();

                    }
                    else if (!isAssiter && !UIButtonMgr.isInDialogMode && !Config.isFastView && !Config.exiting)
                    {
                        this.HandlerFixaudioButtonClick();
                    }
                }
                
                // Exiting pauses playback whether or not fix mode is on.
                if (Config.exiting)
                {
                    music.Pause();
                }

            }
        }


        public override void OnQRcodeTargetFound(CymeRioImageTargetBehaviour behaviour, string codeText)
        {

        }


        IEnumerator downloadAndPlay(Res res)
        {
            WWW www = WWW.LoadFromCacheOrDownload(res.data, res.getHashVersion);

            yield return www;

        }
         

        public override void doAction()
        {
            // While a download is running, a repeat call only shows the progress display again.
            if (isLoadingResItem)
            {
                setPercentActive(true);

                return;
            }


            // Once loaded, the stored clip is played again without a download.
            if (isLoaded)
            {
                music.Play();
                if (!UIButtonMgr.isInDialogMode)
                {
                    bindFixaudioButton();
                }

               
            }
            else
            {
                // Guards against a second download; cleared on SUCCESS or FAIL.
                isLoadingResItem = true;

                Res r = getCurrentItem();

                setPercentText(0f, string.Empty);
                Util.delaySeconds(1f, () => setPercentActive(true));

                Util.getFileByCache(null, 0, r.data, r.version, r.expireHours, (index, state, filepath, www, useCached, percent, oriurl) =>
                {

                   if (state == DownloadImage.STATE.LOADING)
                   {
                       setPercentText(percent, string.Empty);
                       // A LOADING report of 0 or of 1 and above hides the panel.
                       if (percent >= 1 || percent == 0)
                       {
                           setPercentText(percent, string.Empty);
                           setPercentActive(false);
                       }


                   }
                   else if (state == DownloadImage.STATE.SUCCESS)
                   {

                        if (state == DownloadImage.STATE.SUCCESS)
                        {
                            // The downloaded clip is kept so later calls can replay it.
                            this.clip = www.GetAudioClip();
                            music.clip = this.clip;
                            music.Play();



                            iconSprite.hide();

                        }

                        isLoadingResItem = false;

                       setPercentText(1f, string.Empty);

                       setPercentActive(false);

                        // Marked loaded after any SUCCESS report, so later calls only replay.
                        isLoaded = true;

                       if ( !UIButtonMgr.isInDialogMode)
                       {
                           bindFixaudioButton();
                       }


                    }
                   else if (state == DownloadImage.STATE.FAIL)
                   {
                       // A failed download only clears the guard, so the next doAction retries.
                       isLoadingResItem = false;
                   }

                   
                }, false);

            }

        }

        private void bindFixaudioButton()
        {
            // The button is shown only for standalone audio, but the handler is subscribed in both
            // cases.
            if (!isAssiter)
            {
                UIButtonMgr.instance.setFixaudioActive(true);
            }
           
            UIButtonMgr.addEventOnceOnFixaudioButtonClick(HandlerFixaudioButtonClick);
        }

        private void unbindFixaudioButton()
        {
            UIButtonMgr.instance.setFixaudioActive(false);
            UIButtonMgr.eventOnFixaudioButtonClick -= HandlerFixaudioButtonClick;

        }

        /// <summary>
        /// The parent before entering fix mode, restored when fix mode closes.
        /// </summary>
        public Transform oldParent;

        public void HandlerFixaudioButtonClick()
        {
            isinFixMode = true;
            UIButtonMgr.instance.setFixaudioActive(false);
            UIButtonMgr.eventOnFixaudioButtonClick -=HandlerFixaudioButtonClick;

            if (!isAssiter) {
                UIButtonMgr.instance.setFixCloseaudioActive(true);
            }

            UIButtonMgr.addEventOnceOnFixCloseaudioButtonClick(HandlerFixCloseaudioButtonClick);

            // Moving under fixPoint takes the audio off the image target.
            oldParent = transform.parent;
            transform.parent = Util.mainar.fixPoint;
        }

        private void HandlerFixCloseaudioButtonClick()
        {
            isinFixMode = false;
            UIButtonMgr.eventOnFixCloseaudioButtonClick -= HandlerFixCloseaudioButtonClick;


            UIButtonMgr.instance.setFixCloseaudioActive(false);
            // Returns the object to the parent saved on entering fix mode.
            transform.parent = oldParent;

            // If the target is still visible the fix button is offered again; otherwise playback
            // pauses.
            if (imageBH.isImageFound)
            {
                bindFixaudioButton();
            }
            else
            {
                music.Pause();
            }


        }

    }
}
