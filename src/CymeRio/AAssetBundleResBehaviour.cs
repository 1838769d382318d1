/*
 * Shows a 3D model loaded from a downloaded asset bundle on a recognized image target, and runs a
 * "fix" mode that moves the model off the image target, either to Util.mainar.fixPoint or, when
 * the item's param marks it as SLAM, into a SLAM scene tracker. OnImageTargetFound caches any
 * sibling unity3d and audio resources, then either runs doAction at once or shows the icon.
 * doAction downloads the bundle once, instantiates its prefab with the pose given in the JSON
 * param and enters fix mode. The fix and close handlers register themselves through UIButtonMgr's
 * addEventOnce methods and remove each other, switching isInFixMode. The static activedAssetBH
 * lets a newly loaded bundle close the fix mode of the one shown before it.
 */
using UnityEngine;
using System.Collections;

using LitJson;
using System;


using EasyAR;

namespace CymeRio
{
    public class AAssetBundleResBehaviour : AResBehaviour
    {


        public override void OnImageTargetFound(CymeRioImageTargetBehaviour behaviour)
        {
            // Kept for HandleOnFixClose3dButtonClick, which reparents back under this target and
            // checks isImageFound.
            this.imageTargetBH = behaviour;
            // The null checks mean the sibling resources are looked up only on the first find.
            if (ascene == null && this.imageTargetBH.hasARes("unity3d"))
            {
                this.ascene = this.imageTargetBH.getARes<AUnity3dResBehaviour>("unity3d");
            }
            if (aaudio == null && this.imageTargetBH.hasARes("audio"))
            {
                // Marks the audio as assisting this bundle, so its own fix buttons stay hidden;
                // closing fix mode after the target is gone pauses it.
                this.aaudio = this.imageTargetBH.getARes<AAudioResBehaviour>("audio").setIsAssiter(true);
            }

            // A pending "assetbundle" action is consumed here: it is cleared after running so the
            // next find does not repeat it, and the early return skips the vibration.
            if (!string.IsNullOrEmpty(Config.doaction) && Config.doaction == "assetbundle")
            {
                this.doAction();
                Config.doaction = string.Empty;
                return;
            }
            else
            {
                // Autoplay and SLAM items load at once; any other item waits for a tap on the
                // icon.
                if ("autoplay".Equals(getCurrentItem().action)||isSlam())
                {
                    doAction();
                }
                else
                {

                    iconSprite.show();

                }
            }
            if (!UIButtonMgr.isInDialogMode)
            {
                Handheld.Vibrate();
            }
        }

        /// <summary>
        /// Shared by all instances: the bundle whose model is currently shown.
        /// </summary>
        public static AAssetBundleResBehaviour activedAssetBH = null;

        /// <summary>
        /// When a different bundle is active, closes its fix mode and any open AR dialog and
        /// records the new one. When none is active nothing happens here; the success path in
        /// doAction sets activedAssetBH itself.
        /// </summary>
        public static void activeAssetBundle(AAssetBundleResBehaviour activeBH)
        {
            if (activedAssetBH != null && activedAssetBH != activeBH)
            {
                activedAssetBH.HandleOnFixClose3dButtonClick();
                if (UIButtonMgr.isInDialogMode){
                    UIButtonMgr.fireARDialogClose(true);
                }
                activedAssetBH = activeBH;
            }
        }

        public override void OnImageTargetLost(CymeRioImageTargetBehaviour behaviour)
        {
            // In dialog mode the fix button is dropped and fix mode is left.
            if (UIButtonMgr.isInDialogMode)
            {
                unbindFix3dFunction();
                HandleOnFixClose3dButtonClick();
            }else if (!isInFixMode)
            {
                // Outside fix mode, normal view enters fix mode so the model stays on screen after
                // tracking is lost, unless the app is exiting or the item is SLAM; fast view only
                // removes the fix button.
                if (!Config.isFastView)
                {
                    if (!UIButtonMgr.isInDialogMode && !Config.exiting && !isSlam())
                    {
                        HandleOnFix3dButtonClick();
                    }
                }
                else
                {
                    unbindFix3dFunction();
                }
            }
            else
            {
                // Once in fix mode, the model is taken back only when the app is exiting.
                if (Config.exiting)
                {
                    unbindFix3dFunction();
                    HandleOnFixClose3dButtonClick();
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

        private CymeRioImageTargetBehaviour imageTargetBH;
        private AAudioResBehaviour aaudio;
        public bool isLoaded = false;
        private AUnity3dResBehaviour ascene;
        private Vector3 firstLocalPosition4go;
        /// <summary>
        /// True between HandleOnFix3dButtonClick and HandleOnFixClose3dButtonClick.
        /// </summary>
        private bool isInFixMode = false;
        private Transform oldParent;
        private GameObject go;
        /// <summary>
        /// The model's pose taken right after instantiation; HandleOnFixClose3dButtonClick restores
        /// it.
        /// </summary>
        private Vector3 oldPosition;
        private Quaternion oldRotation;
        private Vector3 oldScale;
        /// <summary>
        /// The scene tracker added to Util.mainar.slamSceneTacker; slamReShow destroys any earlier
        /// one before adding a new one, so at most one exists.
        /// </summary>
        private ARSceneTrackerBehaviour arSceneBaseBehaviour;

        /// <summary>
        /// Parses getParam() as JSON on every call and returns Util.BOOL of its "isSlam" value, or
        /// false when the key is absent.
        /// </summary>
        public bool isSlam()
        {
            JsonData param = JsonMapper.ToObject(getParam());

            if (param.Keys.Contains("isSlam"))
            {
                return Util.BOOL(param["isSlam"].ToString());
            }

            return false;
        }

        public override void doAction()
        {
            // While a download is in progress, a repeat call only shows the progress display
            // again.
            if (isLoadingResItem)
            {
                setPercentActive(true);

                return;
            }


            // With a unity3d sibling, the enter-scene button is shown and its click is forwarded
            // to that resource's doAction.
            if (ascene != null)
            {
                UIButtonMgr.instance.setSceneActive(true);


                UIButtonMgr.addEventOnceOnEnterScene(HandleOnEnterSceneClick);
            }
            // Once loaded there is no new download: fix mode is entered again if needed, and the
            // model is put back at firstLocalPosition4go with its RotateScaleMove center reset.
            if (isLoaded)
            {

                if (go != null && !isInFixMode)
                {
                        if ( !UIButtonMgr.isInDialogMode) {
                            bindFix3dFunction();
                        }

                    HandleOnFix3dButtonClick();
                }
                if (go != null)
                {
                    go.transform.localPosition = firstLocalPosition4go;

                    RotateScaleMove movetmp = go.GetComponent<RotateScaleMove>();
                    if (movetmp != null)
                    {
                        movetmp.resetCenter();

                    }
                }
                return;
            }
            else
            {
                // Before the first load, the fix mode of any other active bundle is closed.
                activeAssetBundle(this);
            }

            
            // Guards against a second download; cleared on SUCCESS or FAIL.
            isLoadingResItem = true;
            Res r =  getCurrentItem();
            setPercentText(0f, string.Empty);
            // The progress panel is made visible one second after the download starts.
            Util.delaySeconds(1f, () => setPercentActive(true));
            Util.getFileByCache(null, 0, r.data, r.version, r.expireHours, ( index, state, filepath, www, useCached, percent, oriurl) =>
            {
                if (state == DownloadImage.STATE.LOADING)
                {
                    setPercentText(percent, string.Empty);
                    
                    // A LOADING report of 0 or of 1 and above hides the panel again.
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

                        // The catch below swallows any exception, so endLoading is reached even
                        // when instantiation fails.
                        Util.beginLoading();
                        try
                        {

                            
                            AssetBundle bundle = www.assetBundle;

                            if (bundle != null)
                            {

                                // The prefab is looked up by the item name plus ".prefab", e.g.
                                // name "car" loads "car.prefab".
                                UnityEngine.Object prefab = bundle.LoadAsset(r.name+ ".prefab");

                                go = Instantiate(prefab) as GameObject;

                                // The model sits under this transform, so the fix handlers move it
                                // by reparenting this.transform.parent.
                                go.transform.parent = transform;
                                go.name = r.name;

                                Util.fillShaderData(go.transform, Util.getDefaultShader());

                                Util.logText("asset param"+r.param);
                                // Each missing key gets a default: position at the origin,
                                // rotation 180 degrees about Y, scale 1.
                                JsonData jd = JsonMapper.ToObject(r.param);

                                if (jd.Keys.Contains("position"))
                                {
                                    go.transform.localPosition = new Vector3(float.Parse(jd["position"]["x"].ToString()), float.Parse(jd["position"]["y"].ToString()), float.Parse(jd["position"]["z"].ToString()));
                                }
                                else
                                {
                                    go.transform.localPosition = new Vector3(0, 0f, 0);
                                }

                                if (jd.Keys.Contains("rotation"))
                                {
                                    go.transform.localRotation = Quaternion.Euler(float.Parse(jd["rotation"]["x"].ToString()), float.Parse(jd["rotation"]["y"].ToString()), float.Parse(jd["rotation"]["z"].ToString()));
                                }
                                else
                                {
                                    go.transform.localRotation =Quaternion.Euler(0, 180f, 0);
                                }

                                if (jd.Keys.Contains("scale"))
                                {
                                    go.transform.localScale = new Vector3(float.Parse(jd["scale"]["x"].ToString()), float.Parse(jd["scale"]["y"].ToString()), float.Parse(jd["scale"]["z"].ToString()));
                                }
                                else
                                {
                                    go.transform.localScale = new Vector3(1f, 1f, 1f);
                                }

                                // A true "noscalemove" skips adding RotateScaleMove; any other
                                // value or a missing key adds it.
                                if (jd.Keys.Contains("noscalemove") && bool.Parse(jd["noscalemove"].ToString()))
                                {

                                }
                                else {
                                    go.AddComponent<RotateScaleMove>();
                                }
                                 
                                oldPosition = go.transform.localPosition;
                                oldRotation = go.transform.localRotation;
                                oldScale = go.transform.localScale;
                                
                                // Outside dialog mode a fresh load goes straight into fix mode.
                                if ( !UIButtonMgr.isInDialogMode)
                                {
                                    bindFix3dFunction();
                                    HandleOnFix3dButtonClick();
                                }
                                
                                activedAssetBH = this;

                            }


                        }
                        catch (Exception e)
                        {
                            Util.logText(e.Message);
                        }
                        Util.endLoading();

                        iconSprite.hide();


                    }

                    isLoadingResItem = false;
                    // isLoaded is true only when a model was created, so a null bundle or a failed
                    // instantiation leaves it false and the next doAction downloads again.
                    isLoaded = go != null;
                    setPercentText(1f, string.Empty);
                    setPercentActive(false);


                }
                else if (state == DownloadImage.STATE.FAIL)
                {
                    // A failed download only clears the guard, so the next doAction retries.
                    isLoadingResItem = false;
                }
                
            } , false);



        }

        /// <summary>
        /// Shows the fix button and subscribes HandleOnFix3dButtonClick to its click.
        /// </summary>
        private void bindFix3dFunction()
        {
            UIButtonMgr.instance.setFix3dActive(true);
            UIButtonMgr.addEventOnceOnFix3dButtonClick(HandleOnFix3dButtonClick);
        }

        /// <summary>
        /// Hides the fix button and removes its handler, and also hides the enter-scene button when
        /// a unity3d sibling exists.
        /// </summary>
        private void unbindFix3dFunction()
        {
            UIButtonMgr.instance.setFix3dActive(false);
            UIButtonMgr.eventOnFix3dButtonClick -= HandleOnFix3dButtonClick;
            if (ascene != null)
            {
                UIButtonMgr.instance.setSceneActive(false);
            }

        }

        //退出Fix3d模式
        private void HandleOnFixClose3dButtonClick()
        {
            // Leaving fix mode: the close button is hidden first, whatever state the model is in.
            isInFixMode = false;
            UIButtonMgr.instance.setFixClose3dActive(false);

            if (go != null && !UIButtonMgr.isInDialogMode)
            {
               
                // Puts this object's parent back under the image target at its origin, moves the
                // audio back too, and restores the model's pose.
                this.transform.parent.parent = imageTargetBH.gameObject.transform;
                this.transform.parent.localPosition = Vector3.zero;
               
                if (aaudio != null)
                {
                    aaudio.transform.parent.parent = imageTargetBH.gameObject.transform;
                }


                go.transform.localPosition = oldPosition;
                go.transform.localRotation = oldRotation;
                go.transform.localScale = oldScale;

                //关闭pause
                Util.arPause(false);
                // For SLAM the scene tracker is stopped and destroyed, its button hidden, and the
                // image tracker restarted with AR paused around the restart.
                if (isSlam())
                {

                    this.arSceneBaseBehaviour.StopTrack();
                    DestroyImmediate(arSceneBaseBehaviour);
                    UIButtonMgr.instance.setSlamShowActive(false);
                    Util.arPause(true);
                    Util.mainar.imgTacker.StartTrack();
                    Util.arPause(false);
                }

            }

            UIButtonMgr.eventOnFixClose3dButtonClick -= HandleOnFixClose3dButtonClick;
            UIButtonMgr.instance.setFixClose3dActive(false);

            // If the target is still visible, the fix button is offered again; otherwise the audio
            // pauses and the enter-scene button and its handler are removed.
            if (imageTargetBH.isImageFound)
            {
                if (!UIButtonMgr.isInDialogMode)
                {
                    bindFix3dFunction();
                }

            }
            else
            {
                if (aaudio != null)
                {
                    aaudio.musicPause();
                }
                UIButtonMgr.instance.setSceneActive(false);
                UIButtonMgr.eventOnOnEnterScene -= HandleOnEnterSceneClick;

            }
        }
       
        /// <summary>
        /// For SLAM items, rebuilds the scene tracker and resets the parent's pose; repeated clicks
        /// do the same again.
        /// </summary>
        private void slamShowClick()
        {

            if (isSlam())
            {
              
                slamReShow();

                resetPRS();
            }
        }

        /// <summary>
        /// Stops the image tracker, replaces any existing scene tracker with a new one bound to the
        /// first camera device, and starts it.
        /// </summary>
        private void slamReShow()
        {
           
            GameObject trackerObject = Util.mainar.slamSceneTacker;
            Util.mainar.imgTacker.StopTrack();
           
            //一个主识别图只能绑一个slam识别物
            if (arSceneBaseBehaviour)
            {
                arSceneBaseBehaviour.StopTrack();
                DestroyImmediate(arSceneBaseBehaviour);
            }

            arSceneBaseBehaviour = trackerObject.AddComponent<ARSceneTrackerBehaviour>();

            arSceneBaseBehaviour.Bind(ARBuilder.Instance.CameraDeviceBehaviours[0]);
            arSceneBaseBehaviour.StartTrack();

        }

        /// <summary>
        /// Gives this object's parent an identity local position, rotation and scale.
        /// </summary>
        private void resetPRS()
        {
            this.transform.parent.localPosition = new Vector3(0, 0f, 0);
            this.transform.parent.localRotation = Quaternion.Euler(Vector3.zero);
            this.transform.parent.localScale = new Vector3(1f, 1f, 1f);
        }


        private void HandleOnFix3dButtonClick()
        {
            // Entering fix mode swaps the fix button for the close button and its handler.
            isInFixMode = true;
            UIButtonMgr.instance.setFix3dActive(false);
            UIButtonMgr.eventOnFix3dButtonClick -= HandleOnFix3dButtonClick;

            UIButtonMgr.instance.setFixClose3dActive(true);
            UIButtonMgr.addEventOnceOnFixClose3dButtonClick(HandleOnFixClose3dButtonClick);

            oldParent = transform;


            // A SLAM item moves under Util.mainar.slamScene, shows the SLAM button and runs its
            // handler at once to start tracking.
            if (isSlam()){

                GameObject slamScene = Util.mainar.slamScene;

                this.transform.parent.parent = slamScene.transform;
               
                UIButtonMgr.instance.setSlamShowActive(true);

                UIButtonMgr.addEventSlamShowButtonClick(slamShowClick);
                slamShowClick();

            }
            else if (go != null && !UIButtonMgr.isInDialogMode)
            {

                // Otherwise a loaded model, and its audio if any, moves under
                // Util.mainar.fixPoint, outside dialog mode only.
                this.transform.parent.parent = Util.mainar.fixPoint;

                if (aaudio != null)
                {
                    aaudio.transform.parent.parent = Util.mainar.fixPoint;
                }
                
            }

            
        }


        private void HandleOnEnterSceneClick()
        {
            // Forwards the enter-scene click to the unity3d resource.
            ascene.doAction();
        }


    }
}
