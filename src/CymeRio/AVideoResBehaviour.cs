/*
 * Attaches a video to a recognised image target and decides where it plays. When the target is
 * found, the video either plays on the target at once or an icon is shown for the user to tap.
 * When the target is lost, the video moves to a dialog copy of the target or to the device's
 * full-screen player. Playback always goes through loadVideo2, which builds a URL for the quality
 * index Util.curP and checks the file cache, then hands over to selectPtoPlay to switch, resume or
 * start the stream. Small wrapper methods send every player call either to a child VideoPlayer or
 * to the inherited player.
 */
using System;
using System.Collections.Generic;
using EasyAR;
using Lean;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace CymeRio
{
    /// <summary>
    /// Implements IARes so that image targets, icon sprites and dialogs can drive it through the
    /// same calls as other resource types.
    /// </summary>
    public class AVideoResBehaviour : VideoPlayerBaseBehaviour,IARes
    {
        /// <summary>
        /// Index into video of the item being shown. Every lookup reads video[videoIndex], so the
        /// list must not be empty and the index must stay between 0 and video.Count - 1.
        /// </summary>
        public int videoIndex;
        public List<Res> video;
        private IconSpriteBehaviour iconSprite;
        private TextMesh percent;
        /// <summary>
        /// Last progress fraction, from 0 to 1, passed to setPercentText. Once it reaches 1,
        /// setPercentActive keeps the label hidden.
        /// </summary>
        private float percentFloat;
        private CymeRioImageTargetBehaviour rimgBH;
        public RImage rimage;
        private VideoPlayer winVp;
        /// <summary>
        /// -5 has every bit set except bit 2, so tap raycasts test all layers but layer 2.
        /// </summary>
        public LayerMask LayerMask = -5;
        private AUnity3dResBehaviour aunity3d;
        /// <summary>
        /// Set at the start of loadVideo2 and cleared only when a path actually begins playback.
        /// For the cached http path, that happens inside the download callback with state 1. While
        /// the flag is true, further load requests only show the progress label.
        /// </summary>
        private bool isLoadingVideo;
        /// <summary>
        /// Quality index that the current URL was built for. HandleOnPchange compares it with
        /// Util.curP to tell whether the user chose a different quality.
        /// </summary>
        public int curtoolbarInt;

        public GameObject getSelf()
        {
            return this.gameObject;
        }

        public void setRImage(RImage r)
        {
            this.rimage = r;
        }

        public void setIconSprite(IconSpriteBehaviour iconSprite)
        {
            this.iconSprite = iconSprite;
            // Takes the first TextMesh under the icon as the progress label. setPercentActive and
            // setPercentText both assume that it exists.
            this.percent = iconSprite.GetComponentInChildren<TextMesh>();
        }

        public void setPercentActive(bool toActive)
        {
            // A finished download, with a fraction of 1 or more, never shows the label again even
            // when asked to.
            if (toActive && percentFloat >= 1.0f)
            {
                toActive = false;
            }

            this.percent.gameObject.GetComponent<MeshRenderer>().enabled = toActive;
        }

        public void setPercentText(float percentFloat, string hint = "")
        {
            this.percentFloat = percentFloat;
            // Truncates to a whole percent, so 0.456 shows as the hint followed by 45%.
            this.percent.text = hint + (int) (percentFloat * 100f) + "%";
        }

        /// <summary>
        /// Returns true when the current item's param parses to JSON whose "vr" entry comes back
        /// from Util.PROP as JsonData. An empty param gives false.
        /// </summary>
        public bool isVRvideo()
        {
            Res res = this.video[this.videoIndex];
            if (!string.IsNullOrEmpty(res.param))
            {
                JsonData param = Util.jsonStr2Obj(this.video[this.videoIndex].param);
                JsonData vr = Util.PROP(param, "vr");
                return vr != null;
            }

            return false;
        }

        /// <summary>
        /// VR items go to Util.openVRVideo with the "type" field of their "vr" object and never use
        /// the in-scene player. Every other item gets particles built from its param and then loads
        /// through loadVideo2 with automatic quality choice.
        /// </summary>
        public void doAction()
        {
            Res res = this.video[this.videoIndex];
            if (!string.IsNullOrEmpty(res.param))
            {
                JsonData param = Util.jsonStr2Obj(this.video[this.videoIndex].param);
                JsonData vr = Util.PROP(param, "vr");
                if (vr != null)
                {
                    string type = Util.PSTR(vr, "type");
                    Util.openVRVideo(type, res);
                    return;
                }
            }

            ParticleUtil.createPraticle(this.rimage.uid, this.gameObject, this.video[this.videoIndex].param);
            this.loadVideo2();
        }

        public void OnDialogButtonClick(CymeRioImageTargetBehaviour behaviour)
        {
            doAction();
        }

        protected override void Start()
        {
            base.Start();
            // The child VideoPlayer is kept only in the Windows editor. On every other platform it
            // is set to null, so the wrapper methods fall through to the inherited player.
            winVp = this.gameObject.GetComponentInChildren<VideoPlayer>();
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsEditor)
            {
            }
            else
            {
                winVp = null;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            LeanTouch.OnFingerTap += OnFingerTap;

            // Removing the handler before adding it leaves exactly one subscription, even if
            // OnEnable runs again without an OnDisable in between.
            VideoReadyEvent -= this.OnVideoReady;
            VideoReadyEvent -= this.OnVideoReady;
            VideoReadyEvent += this.OnVideoReady;
        }

        protected override void OnDisable()
        {
            LeanTouch.OnFingerTap -= OnFingerTap;
            // Pausing here stops a disabled target from carrying on playing.
            this.PauseVideo();
            VideoReadyEvent -= this.OnVideoReady;
            base.OnDisable();
        }

        public void OnImageTargetFound(CymeRioImageTargetBehaviour behaviour)
        {
            rimgBH = behaviour;

            curtoolbarInt = Util.curP;

            // Sets local z so that its ratio to x matches the image's height-to-width ratio. With
            // x = 1 and an image 16 wide by 9 high, z becomes 0.5625.
            var imgscale = behaviour.Size;
            var v = this.transform.localScale.x * imgscale.y / imgscale.x;
            this.transform.localScale = new Vector3(this.transform.localScale.x, this.transform.localScale.y, v);

            // Looks up the target's unity3d resource only once. If it exists, a lost target never
            // moves the video to a dialog or to full screen.
            if (this.aunity3d == null && rimgBH.hasARes("unity3d"))
            {
                this.aunity3d = rimgBH.getARes<AUnity3dResBehaviour>("unity3d");
            }

            // Autoplay items start at once unless the device's full-screen player is already in
            // use. Other items wait for a tap on the icon.
            if ("autoplay".Equals(this.video[this.videoIndex].action)) 
            {
                if (!Util.isPlayVideoFullScreen)
                {
                    doAction();
                }
            }
            else
            {
                iconSprite.show();
            }

            if (!UIButtonMgr.isInDialogMode)
                Handheld.Vibrate();
        }

        public void OnImageTargetLost(CymeRioImageTargetBehaviour behaviour)
        {
            // Always pauses and releases the shared full-screen and quality buttons first. Then,
            // outside dialog mode, playback continues elsewhere unless a fast view, an exit, a
            // running full-screen play, a VR item or a unity3d resource rules it out.
            this.PauseVideo();
            unbindUIButton();

            if (!UIButtonMgr.isInDialogMode)
            {
                if (Config.isFastView ||Config.exiting || Util.isPlayVideoFullScreen)
                    return;
                if (this.isVRvideo())
                {
                    return;
                }

                if (this.aunity3d != null)
                {
                    return;
                }

                // The param flag exit2dialog picks the dialog copy; without it, the video goes to
                // the device's full-screen player.
                if (isexit2dialog())
                {
                    this.playindialog();
                }
                else
                {
                    this.fullScreenPlay();
                }
            }
        }

        /// <summary>
        /// Reads the boolean exit2dialog from the current item's param JSON. An empty param gives
        /// false.
        /// </summary>
        private bool isexit2dialog()
        {
            Res res = this.video[this.videoIndex];
            if (!string.IsNullOrEmpty(res.param))
            {
                JsonData param = Util.jsonStr2Obj(this.video[this.videoIndex].param);
                return Util.PBOOL(param, "exit2dialog");
            }

            return false;
        }

        private void playindialog()
        {
            // The position is read before anything else changes, so that the original target's
            // player can be returned to it when the dialog closes.
            ulong curpos = this.getCurPos();
            // Clones the whole target under Util.mainar.center. Each cloned resource is paired
            // with the IconSpriteBehaviour on its parent, which must exist, and is registered once
            // for the clone's found, lost and QR events.
            var image = Instantiate(this.rimgBH.gameObject, Util.mainar.center);
            var behaviour = image.GetComponent<CymeRioImageTargetBehaviour>();
            var OtherARes = image.GetComponentsInChildren<IARes>();
            foreach (var aRes in OtherARes)
            {
                var sprite = aRes.getSelf().transform.parent.GetComponent<IconSpriteBehaviour>();
                aRes.setIconSprite(sprite);
                sprite.setIAResAction(aRes);
                behaviour.addEventOnceOnImageTargetFound(aRes.OnImageTargetFound);
                behaviour.addEventOnceOnImageTargetLost(aRes.OnImageTargetLost);
                behaviour.addEventOnceOnQRcodeFound(aRes.OnQRcodeTargetFound);
            }

            // Both flags are set before SetActive(true), so the clone starts out visible and with
            // hasZhuni turned off.
            behaviour.hideSelfOnStart = false;
            behaviour.hasZhuni = false;
            behaviour.gameObject.SetActive(true);


            UIButtonMgr.showARDialog(rimgBH, behaviour, delegate(int state)
            {
                // When the dialog reports state 2, the original target's player seeks to the
                // position where playback stood when the target was lost.
                if (state == 2)
                {
                    this.rimgBH.GetComponentInChildren<AVideoResBehaviour>().seekVideo(curpos);
                }
            });
        }

        private void HandleOnPchange()
        {
            // Reloads only when the toolbar quality differs from the one the current URL was built
            // for. loadVideoByManual2 keeps the chosen quality instead of replacing it with the
            // best cached one.
            if ( curtoolbarInt != Util.curP)
            {
                loadVideoByManual2(Util.curP);
            }
        }

        public void OnFingerDrag(LeanFinger finger)
        {
            if (finger == null)
                return;
            if (isLoadingVideo == true)
                return;
            if (finger.DeltaScreenPosition.x > 15)
            {
            }
            else if (finger.DeltaScreenPosition.x < -15)
            {
            }
        }

        public void OnQRcodeTargetFound(CymeRioImageTargetBehaviour behaviour, string codeText)
        {
        }

        public void OnFingerTap(LeanFinger finger)
        {
            if (finger == null)
                return;
            // Taps that land over UI are ignored, so they never reach the scene raycast.
            if (finger.IsOverGui)
            {
                return;
            }
            var ray = finger.GetRay();
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, LayerMask))
            {
                if (hit.collider.gameObject == this.gameObject)
                {
                }
            }
        }

        private void fullScreenPlay()
        {
            this.PauseVideo();
            string videoUrlIndexpHtml = "/video.html";
            string f = "setpath";

            string vUrl = this.Path;

            ulong posCurr = this.getCurPos();
            ulong posDura = this.getDuration();

            // Util.isPlayVideoFullScreen is set before the device message goes out. A second loss
            // during full-screen play therefore returns early here, and OnImageTargetLost also
            // returns early.
            if (Util.isPlayVideoFullScreen)
            {
                return;
            }
            Util.isPlayVideoFullScreen = true;
            // The device side receives the current Path and plays it itself, while the in-scene
            // player stays paused.
            DeviceConnector.unitySendData2Device(new UnityMessage()
            {
                action = "playVideo",
                data = this.Path
            });

            Util.logText("full screen video:" + this.Path);
        }
        
        private void changeVideo(float x)
        {
            // A positive x steps to the previous item, and zero or a negative x steps to the next
            // one. At either end of the list, or with fewer than two items, nothing changes.
            if (video.Count < 2)
                return;
            if (x > 0)
            {
                if (videoIndex == 0)
                    return;
                videoIndex--;
                loadVideo2();
 
            }
            else
            {
                if (videoIndex == video.Count - 1)
                    return;
                videoIndex ++;
                loadVideo2();
            }
        }

        private void OnVideoReady(object sender, EventArgs e)
        {
        }
        
        private void HandleOnFullscreenButtonClick()
        {
            fullScreenPlay();
        }

        /// <summary>
        /// Shows the full-screen and quality buttons and registers this object's handlers through
        /// the addEventOnce methods. unbindUIButton hides the buttons and removes the same two
        /// handlers.
        /// </summary>
        private void bindUIButton()
        {
            UIButtonMgr.instance.setFullScreenActive(true);
            UIButtonMgr.instance.setPActive(true);

            UIButtonMgr.addEventOnceOnFullscreenButtonClick(HandleOnFullscreenButtonClick);
            UIButtonMgr.addEventOnceOnPchange(this.HandleOnPchange);
        }

        private void unbindUIButton()
        {
            UIButtonMgr.instance.setFullScreenActive(false);
            UIButtonMgr.instance.setPActive(false);
            UIButtonMgr.eventOnFullscreenButtonClick -= HandleOnFullscreenButtonClick;
            UIButtonMgr.eventOnPchange -= HandleOnPchange;
        }
        
        private string get3Purl(string vurl,int pval)
        {
            // Appends a quality suffix for index 0, 1 or 2, but only when Util.isQcloudVideo
            // accepts the URL. Any other index or URL is returned unchanged; for example, index 1
            // turns clip into clip.f20.mp4.
            if (Util.isQcloudVideo(vurl))//非腾讯视频 不会转码
            {
                if (pval == 0)
                {
                    vurl += ".f10.mp4";
                }
                else if (pval == 1)
                {
                    vurl += ".f20.mp4";
                }
                else if (pval == 2)
                {
                    vurl += ".f30.mp4";
                }

                return vurl;
            }

            return vurl;
        }

        /// <summary>
        /// Tests cached copies from the highest suffix down and returns the first one found: 2, 1
        /// or 0. It returns -1 when no copy is cached for this version and expiry.
        /// </summary>
        private int getExistBestPLocalP(string vurl, int version, int expireHours)
        {
            int bestLp = -1;//返回用使用缓存的第几清晰度 从0到2


            if (Util.fileCacheExist(vurl + ".f30.mp4", version, expireHours))
            {
                bestLp = 2;
            }
            else if (Util.fileCacheExist(vurl + ".f20.mp4", version, expireHours))
            {
                bestLp = 1;
            }
            else if (Util.fileCacheExist(vurl + ".f10.mp4", version, expireHours))
            {
                bestLp = 0;
            }

            return bestLp;
        }

        /// <summary>
        /// Reloads with autoChangeP false, so loadVideo2 builds the URL from Util.curP as it
        /// currently stands.
        /// </summary>
        private void loadVideoByManual2(int p)
        {
            loadVideo2(false);
        }
        
        /// <summary>
        /// Handles three cases. A cached item whose Path is still an http stream is fetched through
        /// Util.getFileByCache and then switched to. A cached item already on a local path switches
        /// only if the cached path differs. An uncached item streams vurl directly and starts
        /// caching it in the background three seconds later.
        /// </summary>
        private void selectPtoPlay(string vurl, int version, int expireHours, bool hasCache)
        {
            curtoolbarInt = Util.curP;
            if (hasCache)
            {
                // An http Path means playback is still streaming from the network, so the cached
                // file is obtained through the callback before switching.
                if (!string.IsNullOrEmpty(this.Path) && this.Path.ToLower().StartsWith("http"))
                {
                    Util.getFileByCache(null, 0, vurl, version, expireHours, (index, state, filepath, www, useCached, percent, oriurl) =>
                    {
                        // Only state 1 switches the player. Any other state leaves the stream
                        // playing and isLoadingVideo still set.
                        if (state == DownloadImage.STATE.SUCCESS)
                        {
                            // The position is taken before stopAndClose. After openVideo, it is
                            // reapplied only if it lies strictly between 0 and the new duration.
                            var poscurr = this.getCurPos();
                            this.stopAndClose();
                            this.setPath(filepath);
                            this.openVideo();
                            this.iconSprite.hide();
                            this.setPercentActive(false);
                            this.VideoScaleMode = ScaleMode.ScaleAspectFill;
                            if (poscurr > 0 && poscurr < this.getDuration())
                            {
                                seekVideo(poscurr);
                            }

                            this.playVideo();
                            Util.logText("Net 2 Cache video play continue:" + this.Path);
                            isLoadingVideo = false;
                        }

                    }, false);

                }
                else
                {
                    // When the cached path already equals Path, the same file simply resumes
                    // without being reopened.
                    string newfilepath = Util.getFileByCachedPath(vurl, version, expireHours);
                    bool setNewuRL = newfilepath != this.Path;
                    if (setNewuRL)
                    {
                        var poscurr = this.getCurPos();
                        this.stopAndClose();
                        this.setPath(newfilepath);
                        this.openVideo();
                        this.iconSprite.hide();
                        this.setPercentActive(false);
                        this.VideoScaleMode = ScaleMode.ScaleAspectFill;
                        if (poscurr > 0 && poscurr < this.getDuration())
                        {
                            seekVideo(poscurr);
                        }

                        this.playVideo();
                        Util.logText("Cache change P video play continue:" + this.Path);
                        isLoadingVideo = false;
                    }
                    else
                    {
                        this.iconSprite.hide();
                        this.setPercentActive(false);
                        this.VideoScaleMode = ScaleMode.ScaleAspectFill;
                        this.playVideo();
                        Util.logText("Cache change P video play continue:" + this.Path);
                        isLoadingVideo = false;
                    }
                }
            }
            else
            {
                // Uncached: vurl is streamed now. The earlier player is closed only if a path had
                // been set before.
                bool setNewuRL = vurl != this.Path;
                if (setNewuRL)
                {
                    if (!string.IsNullOrEmpty(this.Path))
                    {
                        this.stopAndClose();
                    }

                    this.setPath(vurl);
                    this.openVideo();
                    this.iconSprite.hide();
                    this.setPercentActive(false);
                    this.VideoScaleMode = ScaleMode.ScaleAspectFill;
                    this.playVideo();
                    Util.logText("cacheFile not yet cache video play start:" + this.Path);
                    isLoadingVideo = false;
                    Util.logText("Video getBy: cachefile");

                    //延迟缓存视频
                    Util.delaySeconds(3, () =>
                    {
                        Util.logText("Caching: " + vurl);
                        Util.getFileByCache(null, 0, vurl, version, expireHours, (index, state, filepath, www, useCached, percent,
                            oriurl) =>
                        {
                            if (state == DownloadImage.STATE.SUCCESS)
                            {
                                Util.logText("Cache done: " + filepath);
                            }
                        }, false);
                    });
                }
                else
                {
                    this.setPercentActive(false);
                    this.VideoScaleMode = ScaleMode.ScaleAspectFill;
                    this.playVideo();
                    Util.logText("cacheFile not yet cache  video play continue:" + this.Path);
                    isLoadingVideo = false;
                }

                // The quality buttons are refreshed only in the uncached case.
                UIButtonMgr.instance.refreshPState();
            }
        }

        /// <summary>
        /// Entry point for all playback. nocache items stream the URL for the current toolbar
        /// quality, resuming if it is unchanged. Other items either pick the best cached quality
        /// (when autoChangeP is true) or keep Util.curP, and then go to selectPtoPlay.
        /// </summary>
        private void loadVideo2(bool autoChangeP = true)
        {
            if (isLoadingVideo)
            {
                this.setPercentActive(true);
                return;
            }
            isLoadingVideo = true;

            Res res = this.video[this.videoIndex];
            string vurl = res.data;
            string getBy = res.getBy; //"bycache", "nocache";
            int version = res.version;
            int expireHours = res.expireHours;
            // Buttons are bound on every load. Their handlers are added through addEventOnce and
            // removed again when the target is lost.
            this.bindUIButton();
            if (getBy == "nocache")
            {

                curtoolbarInt = Util.curP;
                vurl = get3Purl(vurl, curtoolbarInt);

                bool setNewuRL = vurl != this.Path;
                if (setNewuRL)
                {
                    if (!string.IsNullOrEmpty(this.Path))
                    {
                        this.stopAndClose();
                    }

                    this.setPath(vurl);
                    this.openVideo();
                    this.iconSprite.hide();
                    this.setPercentActive(false);
                    this.VideoScaleMode = ScaleMode.ScaleAspectFill;
                    this.playVideo();
                    Util.logText("Nocache video play:" + this.Path);
                    isLoadingVideo = false;
                }
                else
                {
                    this.setPercentActive(false);
                    this.VideoScaleMode = ScaleMode.ScaleAspectFill;
                    this.playVideo();
                    Util.logText("Nocache video play continue:" + this.Path);
                    isLoadingVideo = false;
                }

                UIButtonMgr.instance.refreshPState();
            }
            else
            {
                if (autoChangeP)
                {
                    int bestP = this.getExistBestPLocalP(vurl, version, expireHours);
                    bool hasCache = false;
                    // A cached quality overrides the toolbar choice. If only the f20 copy is
                    // cached, Util.curP becomes 1 and that file plays. With nothing cached,
                    // Util.curP stays as it was and the URL is streamed.
                    if (bestP == -1)
                    {
                        //curp is -1, will use getby to load
                    }
                    else
                    {
                        Util.curP = bestP;
                        hasCache = true;
                    }

                    vurl = get3Purl(vurl, Util.curP);
                    selectPtoPlay(vurl, version, expireHours, hasCache);
                }
                else
                {
                    vurl = get3Purl(vurl, Util.curP);
                    // The manual path checks the cache only for the quality already chosen.
                    bool hasCache = Util.fileCacheExist(vurl, version, expireHours);
                    selectPtoPlay(vurl, version, expireHours, hasCache);
                }
            }
        }

        /// <summary>
        /// These wrappers send each call to winVp when it exists and otherwise to the inherited
        /// player. All of the playback code above goes through them.
        /// </summary>
        private void setPath(string url)
        {
            if (winVp)
            {
                winVp.url = url;
            }
            else
            {
                this.Path = url;
            }
        }

        private void stopAndClose()
        {
            if (winVp)
            {
                winVp.Stop();
            }
            else
            {
                this.Stop();
                this.Close();
            }
        }

        private void playVideo()
        {
            if (winVp)
            {
                winVp.Play();
                // The renderer is enabled only when playback is requested, so the video surface
                // appears together with playback.
                winVp.gameObject.GetComponent<Renderer>().enabled = true;
            }
            else
            {
                this.Play();
                this.GetComponent<Renderer>().enabled = true;
            }
        }

        private void PauseVideo()
        {
            if (winVp)
            {
                winVp.Pause();
            }
            else
            {
                this.Pause();
            }
        }

        private void openVideo()
        {
            if (winVp)
            {
                winVp.Prepare();
            }
            else
            {
                this.Open();
            }
        }

        private void seekVideo(ulong pos)
        {
            if (winVp)
            {
                // Positions are held as ulong. The string round trip converts them to a long frame
                // for winVp or to an int for the inherited Seek.
                winVp.frame = long.Parse(pos + string.Empty);
            }
            else
            {
                this.Seek(int.Parse(pos + string.Empty));
            }
        }

        /// <summary>
        /// Returns a frame count for winVp and whatever Duration() returns for the inherited
        /// player. getCurPos uses the same units, so the two values can be compared within one
        /// player.
        /// </summary>
        private ulong getDuration()
        {
            ulong ret = 0;
            if (winVp)
            {
                ret = winVp.frameCount;
            }
            else
            {
                ret = ulong.Parse(this.Duration() + string.Empty);
            }

            return ret;
        }

        private ulong getCurPos()
        {
            ulong ret = 0;
            if (winVp)
            {
                ret = ulong.Parse(winVp.frame + string.Empty);
            }
            else
            {
                ret = ulong.Parse(this.CurPosition() + string.Empty);
            }

            return ret;
        }

        /// <summary>
        /// Set once a TextMesh on this object has been blanked, so that after success the lookup is
        /// never repeated.
        /// </summary>
        bool textChanged = false;
        protected override void Update()
        {
            base.Update();
            if (winVp)
            {
                // Keeps the editor VideoPlayer's scale in step with this object, which
                // OnImageTargetFound resizes.
                winVp.transform.localScale = this.transform.localScale;

                if (!textChanged)
                {
                    // While winVp is in use, this object's own TextMesh is emptied and shrunk to
                    // size zero so it does not show.
                    TextMesh tm = GetComponent<TextMesh>();
                    if (tm)
                    {
                        tm.text = "";
                        tm.characterSize = 0;
                        textChanged = true;
                    }
                }

            }
        }
    }
}
