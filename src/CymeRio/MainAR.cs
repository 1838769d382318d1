/*
 * Builds the tracking scene from server-supplied AR data. initARData walks each AR entry and
 * passes its reference image and resource lists to createTrackerAndTargets. That method downloads
 * the image through Util's file cache, creates an image target under allARdata, and calls one
 * make*Res method for each non-empty resource type. Most make*Res methods place an icon sprite on
 * the target, offset by a running type index, parent a resource object under it, and subscribe
 * that object's handlers to the target's found, lost and QR events. Util.uidMap is checked for the
 * image uid before and after the download, so an already registered image is skipped. Awake
 * prepares Util and the screen before Start reads the recorder, camera and main tracker.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using EasyAR;
using System.Timers;
using System.Security.Cryptography;
using System.Collections;

namespace CymeRio
{
    /// <summary>
    /// MonoBehaviour that owns the prefabs, icon sprites and main tracker used to turn AR data into
    /// image targets.
    /// </summary>
    public class MainAR : MonoBehaviour
    {
        private const string title = "Please enter KEY first!";
        private const string boxtitle = "===PLEASE ENTER YOUR KEY HERE===";
        private const string keyMessage = "Steps to create the key for this sample:\n  1. login www.easyar.com\n  2. create app with\n      Name: HelloARMultiTarget-MultiTracker (Unity)\n      Bundle ID: cn.easyar.samples.unity.helloarmultitarget.mt\n  3. find the created item in the list and show key\n  4. replace all text in TextArea with your key";
        /// <summary>
        /// Parent transform for every image target created after a successful download.
        /// </summary>
        public GameObject allARdata;
        /// <summary>
        /// Set in Start from mainTracker, and read in the download callback when each new target is
        /// bound.
        /// </summary>
        private ImageTrackerBehaviour maintrackerbh;
        public Texture btnBack;
        public Texture btnImage;
        public Texture btnAudio;
        public Texture btnVideo;
        public Texture btnWeb;
        public Texture btnUrl;
        public Texture btnText;
        public Texture btnMap;
        public Texture btnTel;
        public Texture btnAssetBundle;
        public Texture btnWifi;
        public Texture btncamerareverse;


        public Texture p240;
        public Texture p480;
        public Texture p720;
        public Texture slamShow;
        public Texture left;
        public Texture right;
        public Texture zuo;
        public Texture you;
        public Texture up;
        public Texture down;
        public Texture btnFullScreen;
        public Texture startrec;
        public Texture stoprec;
        public Texture unity3d;
        public GUISkin customSkin;

        public float btnWidth = 80;
        public float firstBtnMargin = 30;

        /// <summary>
        /// Cloned by newSpritePrefab for every resource icon. It has to carry a SpriteRenderer and
        /// an IconSpriteBehaviour, because each make*Res method fetches both with GetComponent.
        /// </summary>
        public GameObject ASpriteprefab;

        /// <summary>
        /// Icon sprites, one per resource type, assigned by the matching make*Res method.
        /// </summary>
        public Sprite imageSprite;
        public Sprite audioSprite;
        public Sprite mapSprite;
        public Sprite telSprite;
        public Sprite textSprite;
        public Sprite urlSprite;
        public Sprite videoSprite;
        public Sprite webSprite;
        public Sprite assetBundleSprite;
        public Sprite unity3dSprite;

        /// <summary>
        /// Mask sprites that initMask chooses between, based on the application identifier.
        /// </summary>
        public Sprite ai_mask_sprite;
        public Sprite zoo_mask_sprite;

        public Sprite wifiSprite;

        public Transform fixPoint;

        public Transform center;

        public PostProcess imageprocess;

        public Transform realityPlane;

        public GameObject slamScene;
        public GameObject slamSceneTacker;
        public ImageTrackerBehaviour imgTacker;

        public GameObject AButtonObject;

        private float restWidth;

        private int showButtonCount = 0;

        private float space = 0;

        /// <summary>
        /// Compares the application identifier with two fixed values and sets the matching mask
        /// sprite. For any other identifier the mask's sprite is left unchanged.
        /// </summary>
        private void initMask()
        {
            if (Application.identifier == "com.melrorix.ai")
            {
                UIButtonMgr.instance.mask.sprite = ai_mask_sprite;
            }
            else if (Application.identifier == "com.melrorix.zoo")
            {
                UIButtonMgr.instance.mask.sprite = zoo_mask_sprite;
            }
        }


        /// <summary>
        /// Runs before Start. Util is initialised and given the GUI skin before anything else uses
        /// it. The Android scene processing runs only when ChangeScene.isMultiScene is set.
        /// </summary>
        private void Awake()
        {
            Util.init();
            Util.customSkin = customSkin;
            Util.resetMaskPos();

            if (ChangeScene.isMultiScene)
            {
                Device.processScene4Android();
            }

            initMask();

            // Caps the frame rate at 25, turns full-screen mode off and keeps the display from
            // sleeping.
            Application.targetFrameRate = 25;
            Screen.fullScreen = false;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        // Use this for initialization
        void Start()
        {
            // Util.OnRecorderUpdate is subscribed only when the builder has a recorder behaviour.
            if (ARBuilder.Instance.RecorderBehaviour)
            {
                ARBuilder.Instance.RecorderBehaviour.StatusUpdate += Util.OnRecorderUpdate;
            }
            // mainTracker must carry an ImageTrackerBehaviour, since every target is later bound
            // to this component.
            maintrackerbh = mainTracker.GetComponent<ImageTrackerBehaviour>();
            Device.processLaunchParamAndroid();
            Util.refreshDeviceInfo();

           
            // Takes the first camera device behaviour, so the builder must list at least one.
            CameraDeviceBaseBehaviour cdbb = ARBuilder.Instance.CameraDeviceBehaviours[0];
            cdbb.SetFocusMode(CameraDeviceBaseBehaviour.FocusMode.Continousauto);
        }

        public void doit()
        {
            Debug.Log("a");
        }

        /// <summary>
        /// Posts a fixed user uid and gateway to the scan endpoint. Only when the call reports
        /// state 1 and the JSON reply's state is "ok" is the returned ARData passed to initARData,
        /// keyed by that uid.
        /// </summary>
        public void getTestData()
        {
            // The gateway is written into Config as well as sent, so later reads of
            // Config.gatewayMac see this value.
            Config.gatewayMac = "88-25-93-BA-DB-3A";
            Util.post("/show/app/scan/getARData4User", new { useruid = "1612130010100000001", gatewayMac = Config.gatewayMac, platform = "ios" }, (state, text, data) =>
            {
                if (state == 1)
                {
                    PostResult pr = JsonMapper.ToObject<PostResult>(text);
                    if ("ok".Equals(pr.state))
                    {
                        initARData("1612130010100000001", pr.data.ARData);
                    }
                }

            });
        }


        /// <summary>
        /// Loads a scene additively and then makes it the active scene. The current scene stays
        /// loaded, and new objects are created in the loaded one.
        /// </summary>
        private IEnumerator changescene()
        {
            AsyncOperation async = null;
            string sceneName = "VRCubeVideo";
            async = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            // Yielding the AsyncOperation suspends the coroutine until loading completes, so
            // GetSceneByName below finds the scene loaded.
            yield return async;
            var scene = SceneManager.GetSceneByName(sceneName);
            SceneManager.SetActiveScene(scene);
        }

        public void OnGUI()
        {
        }

        /// <summary>
        /// 内部记载ar信息
        /// </summary>
        public void initARData(string uidOrGateway, ARData ardata, Util.CallBackDone cb =null, bool fromLocal = false)
        {
            // Null or empty data returns before anything is counted, stored or cleaned up.
            if (ardata == null || ardata.ar == null || ardata.ar.Count == 0)
            {
                return;
            }

            // Counts entries attempted, not targets created. It is incremented before the call and
            // passed on as the entry's 1-based position. With three entries the log says 3 even if
            // one of them throws.
            int regedImageCount = 0;
            foreach (AR ar in ardata.ar)
            {
                regedImageCount++;
                // A failure in one entry is logged and the loop moves on to the next. This only
                // covers the synchronous part; the download callback runs later, outside this try.
                try
                {
                    createTrackerAndTargets(ar.rimage, ar.a, ardata.ar,regedImageCount,cb);
                }catch(System.Exception e)
                {
                    Util.logText(e.Message);
                }
             }
            Util.logText("load AR Count:" + regedImageCount);
            // Data that came from the local store is not written back. Fresh data is stored in
            // Config.local_ARData under the uid or gateway key.
            if (!fromLocal)
            {
                Config.local_ARData.put(uidOrGateway, ardata);
            }

            // Eight seconds after loading starts, Util.ARGCClean is called through
            // Util.delaySeconds.
            Util.delaySeconds(8, () =>
            {
                Util.ARGCClean();
            });
        }

        /// <summary>
        /// The first image Res only names the created object. The whole list is handed to the
        /// behaviour as items, with itemIndex starting at 0.
        /// </summary>
        public void makeAImageRes(int aResTypeCount, A a, string rfilepath, RImage r, GameObject target, CymeRioImageTargetBehaviour targetbh)
        {
            // Requires a.image to have at least one element. createTrackerAndTargets calls this
            // only after Util.isEmpty reports the list as non-empty.
            Res res = a.image[0];

            //资源本身的AR
            GameObject resObj = newImageARes(res.name);

            //Res的图标
            GameObject iconObj = newSpritePrefab(target, "image", aResTypeCount);
            iconObj.GetComponent<SpriteRenderer>().sprite = imageSprite;
            IconSpriteBehaviour irab = iconObj.GetComponent<IconSpriteBehaviour>();
            // Parenting the resource under the icon makes it follow the icon's transform. It was
            // instantiated at the world origin with no parent.
            resObj.transform.parent = iconObj.transform;

            AImageResBehaviour irb = resObj.GetComponent<AImageResBehaviour>();
            irb.itemIndex = 0;
            irb.items = a.image;
            irb.setRImage(r);
            // Routes the target's found, lost and QR-code events to this resource behaviour.
            targetbh.addEventOnceOnImageTargetFound(irb.OnImageTargetFound);
            targetbh.addEventOnceOnImageTargetLost(irb.OnImageTargetLost);
            targetbh.addEventOnceOnQRcodeFound(irb.OnQRcodeTargetFound);
            // Links the icon to the resource behaviour so IconSpriteBehaviour can act on it.
            irab.setIAResAction(irb);
        }

        /// <summary>
        /// Same shape as the image case, but uses the video prefab. Here the handlers are
        /// subscribed before setRImage, videoIndex and video are set.
        /// </summary>
        public void makeAVideoRes(int aResTypeCount, A a, string rfilepath, RImage r, GameObject target, CymeRioImageTargetBehaviour targetbh)
        {
            Res res = a.video[0];

            //资源本身的AR
            GameObject resObj =
                newVideoARes(res.name);

            //Res的图标
            GameObject iconObj = newSpritePrefab(target, "video", aResTypeCount);
            iconObj.GetComponent<SpriteRenderer>().sprite = videoSprite;
            IconSpriteBehaviour irab = iconObj.GetComponent<IconSpriteBehaviour>();
            resObj.transform.parent = iconObj.transform;

            AVideoResBehaviour irb = resObj.GetComponent<AVideoResBehaviour>();
            targetbh.addEventOnceOnImageTargetFound(irb.OnImageTargetFound);
            targetbh.addEventOnceOnImageTargetLost(irb.OnImageTargetLost);
            targetbh.addEventOnceOnQRcodeFound(irb.OnQRcodeTargetFound);
            irab.setIAResAction(irb);
            irb.setRImage(r);
            irb.videoIndex = 0;
            irb.video = a.video;

            // After reparenting, the local scale is reset to 1, so the video object takes its
            // scale from the icon rather than keeping its world scale.
            resObj.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        /// <summary>
        /// Unlike the image and video cases, no prefab is used. A bare GameObject gets
        /// AWebResBehaviour added at runtime.
        /// </summary>
        public void makeAWebRes(int aResTypeCount, A a, string rfilepath, RImage r, GameObject target, CymeRioImageTargetBehaviour targetbh)
        {
            Res res = a.web[0];

            //资源本身的AR
            GameObject resObj =
                new GameObject(res.name);
            // With no parent yet, this is the world origin. Reparenting below keeps that world
            // position.
            resObj.transform.localPosition = Vector3.zero;

            //Res的图标
            GameObject iconObj = newSpritePrefab(target, "web", aResTypeCount);
            iconObj.GetComponent<SpriteRenderer>().sprite = webSprite;
            IconSpriteBehaviour irab = iconObj.GetComponent<IconSpriteBehaviour>();
            resObj.transform.parent = iconObj.transform;

            // AddComponent creates the behaviour here, so no prefab needs to provide it.
            AWebResBehaviour irb = resObj.AddComponent<AWebResBehaviour>();
            targetbh.addEventOnceOnImageTargetFound(irb.OnImageTargetFound);
            targetbh.addEventOnceOnImageTargetLost(irb.OnImageTargetLost);
            targetbh.addEventOnceOnQRcodeFound(irb.OnQRcodeTargetFound);
            irab.setIAResAction(irb);
            irb.setRImage(r);
            irb.itemIndex = 0;
            irb.items = a.web;
        }

        /// <summary>
        /// Tel resource. A bare object gets ATelResBehaviour, and items receives every entry of
        /// a.tel.
        /// </summary>
        public void makeATelRes(int aResTypeCount, A a, string rfilepath, RImage r, GameObject target, CymeRioImageTargetBehaviour targetbh)
        {
            Res res = a.tel[0];

            //资源本身的AR
            GameObject resObj =
                new GameObject(res.name);
            resObj.transform.localPosition = Vector3.zero;

            //Res的图标
            GameObject iconObj = newSpritePrefab(target, "tel", aResTypeCount);
            iconObj.GetComponent<SpriteRenderer>().sprite = telSprite;
            IconSpriteBehaviour irab = iconObj.GetComponent<IconSpriteBehaviour>();
            resObj.transform.parent = iconObj.transform;

            ATelResBehaviour irb = resObj.AddComponent<ATelResBehaviour>();
            targetbh.addEventOnceOnImageTargetFound(irb.OnImageTargetFound);
            targetbh.addEventOnceOnImageTargetLost(irb.OnImageTargetLost);
            targetbh.addEventOnceOnQRcodeFound(irb.OnQRcodeTargetFound);
            irab.setIAResAction(irb);
            irb.setRImage(r);
            irb.itemIndex = 0;
            irb.items = a.tel;
        }

        /// <summary>
        /// Audio resource, built the same way as tel, with a.audio as its item list.
        /// </summary>
        public void makeAAudioRes(int aResTypeCount, A a, string rfilepath, RImage r, GameObject target, CymeRioImageTargetBehaviour targetbh)
        {
            Res res = a.audio[0];

            //资源本身的AR
            GameObject resObj =
                new GameObject(res.name);
            resObj.transform.localPosition = Vector3.zero;

            //Res的图标
            GameObject iconObj = newSpritePrefab(target, "audio", aResTypeCount);
            iconObj.GetComponent<SpriteRenderer>().sprite = audioSprite;
            IconSpriteBehaviour irab = iconObj.GetComponent<IconSpriteBehaviour>();
            resObj.transform.parent = iconObj.transform;

            AAudioResBehaviour irb = resObj.AddComponent<AAudioResBehaviour>();
            targetbh.addEventOnceOnImageTargetFound(irb.OnImageTargetFound);
            targetbh.addEventOnceOnImageTargetLost(irb.OnImageTargetLost);
            targetbh.addEventOnceOnQRcodeFound(irb.OnQRcodeTargetFound);
            irab.setIAResAction(irb);
            irb.setRImage(r);
            irb.itemIndex = 0;
            irb.items = a.audio;
        }

        /// <summary>
        /// Text resource. The object name comes from the first text entry only.
        /// </summary>
        public void makeATextRes(int aResTypeCount, A a, string rfilepath, RImage r, GameObject target, CymeRioImageTargetBehaviour targetbh)
        {
            Res res = a.text[0];

            //资源本身的AR
            GameObject resObj =
                new GameObject(res.name);
            resObj.transform.localPosition = Vector3.zero;

            //Res的图标
            GameObject iconObj = newSpritePrefab(target, "text", aResTypeCount);
            iconObj.GetComponent<SpriteRenderer>().sprite = textSprite;
            IconSpriteBehaviour irab = iconObj.GetComponent<IconSpriteBehaviour>();
            resObj.transform.parent = iconObj.transform;

            ATextResBehaviour irb = resObj.AddComponent<ATextResBehaviour>();
            targetbh.addEventOnceOnImageTargetFound(irb.OnImageTargetFound);
            targetbh.addEventOnceOnImageTargetLost(irb.OnImageTargetLost);
            targetbh.addEventOnceOnQRcodeFound(irb.OnQRcodeTargetFound);
            irab.setIAResAction(irb);
            irb.setRImage(r);
            irb.itemIndex = 0;
            irb.items = a.text;
        }

        /// <summary>
        /// Map resource, using the map icon sprite and a.map as its items.
        /// </summary>
        public void makeAMapRes(int aResTypeCount, A a, string rfilepath, RImage r, GameObject target, CymeRioImageTargetBehaviour targetbh)
        {
            Res res = a.map[0];

            //资源本身的AR
            GameObject resObj =
                new GameObject(res.name);
            resObj.transform.localPosition = Vector3.zero;

            //Res的图标
            GameObject iconObj = newSpritePrefab(target, "map", aResTypeCount);
            iconObj.GetComponent<SpriteRenderer>().sprite = mapSprite;
            IconSpriteBehaviour irab = iconObj.GetComponent<IconSpriteBehaviour>();
            resObj.transform.parent = iconObj.transform;

            AMapResBehaviour irb = resObj.AddComponent<AMapResBehaviour>();
            targetbh.addEventOnceOnImageTargetFound(irb.OnImageTargetFound);
            targetbh.addEventOnceOnImageTargetLost(irb.OnImageTargetLost);
            targetbh.addEventOnceOnQRcodeFound(irb.OnQRcodeTargetFound);
            irab.setIAResAction(irb);
            irb.setRImage(r);
            irb.itemIndex = 0;
            irb.items = a.map;
        }

        /// <summary>
        /// Url resource. The behaviour is linked to the icon before its image and items are set.
        /// </summary>
        public void makeAUrlRes(int aResTypeCount, A a, string rfilepath, RImage r, GameObject target, CymeRioImageTargetBehaviour targetbh)
        {
            Res res = a.url[0];

            //资源本身的AR
            GameObject resObj =
                new GameObject(res.name);
            resObj.transform.localPosition = Vector3.zero;

            //Res的图标
            GameObject iconObj = newSpritePrefab(target, "url", aResTypeCount);
            iconObj.GetComponent<SpriteRenderer>().sprite = urlSprite;
            IconSpriteBehaviour irab = iconObj.GetComponent<IconSpriteBehaviour>();
            resObj.transform.parent = iconObj.transform;

            AUrlResBehaviour irb = resObj.AddComponent<AUrlResBehaviour>();
            targetbh.addEventOnceOnImageTargetFound(irb.OnImageTargetFound);
            targetbh.addEventOnceOnImageTargetLost(irb.OnImageTargetLost);
            targetbh.addEventOnceOnQRcodeFound(irb.OnQRcodeTargetFound);
            irab.setIAResAction(irb);
            irb.setRImage(r);
            irb.itemIndex = 0;
            irb.items = a.url;
        }

        /// <summary>
        /// Asset-bundle resource. Like unity3d, it resets its local transform after all setup is
        /// done.
        /// </summary>
        public void makeAAssetBundleRes(int aResTypeCount, A a, string rfilepath, RImage r, GameObject target, CymeRioImageTargetBehaviour targetbh)
        {
            Res res = a.assetbundle[0];

            //资源本身的AR
            GameObject resObj =
                new GameObject(res.name);
            resObj.transform.localPosition = Vector3.zero;

            //Res的图标
            GameObject iconObj = newSpritePrefab(target, "assetbundle", aResTypeCount);
            iconObj.GetComponent<SpriteRenderer>().sprite = assetBundleSprite;
            IconSpriteBehaviour irab = iconObj.GetComponent<IconSpriteBehaviour>();
            resObj.transform.parent = iconObj.transform;

            AAssetBundleResBehaviour irb = resObj.AddComponent<AAssetBundleResBehaviour>();
            targetbh.addEventOnceOnImageTargetFound(irb.OnImageTargetFound);
            targetbh.addEventOnceOnImageTargetLost(irb.OnImageTargetLost);
            targetbh.addEventOnceOnQRcodeFound(irb.OnQRcodeTargetFound);
            irab.setIAResAction(irb);
            irb.setRImage(r);
            irb.itemIndex = 0;
            irb.items = a.assetbundle;
            // After reparenting under the icon, position, rotation and scale are reset to local
            // identity. The object then sits exactly on the icon and inherits its full transform.
            resObj.transform.localPosition = Vector3.zero;
            resObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
            resObj.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Unity3d resource, built like the asset-bundle case with a.unity3d as its items.
        /// </summary>
        public void makeAUnity3DRes(int aResTypeCount, A a, string rfilepath, RImage r, GameObject target, CymeRioImageTargetBehaviour targetbh)
        {
            Res res = a.unity3d[0];

            //资源本身的AR
            GameObject resObj =
                new GameObject(res.name);
            resObj.transform.localPosition = Vector3.zero;

            //Res的图标
            GameObject iconObj = newSpritePrefab(target, "unity3d", aResTypeCount);
            iconObj.GetComponent<SpriteRenderer>().sprite = unity3dSprite;
            IconSpriteBehaviour irab = iconObj.GetComponent<IconSpriteBehaviour>();
            resObj.transform.parent = iconObj.transform;

            AUnity3dResBehaviour irb = resObj.AddComponent<AUnity3dResBehaviour>();
            targetbh.addEventOnceOnImageTargetFound(irb.OnImageTargetFound);
            targetbh.addEventOnceOnImageTargetLost(irb.OnImageTargetLost);
            targetbh.addEventOnceOnQRcodeFound(irb.OnQRcodeTargetFound);
            irab.setIAResAction(irb);
            irb.setRImage(r);
            irb.itemIndex = 0;
            irb.items = a.unity3d;
            // The local identity reset happens after setRImage and the item assignment, so it is
            // the last transform change made here.
            resObj.transform.localPosition = Vector3.zero;
            resObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
            resObj.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Unlike the other types, no icon is created. The resource goes under a new child named
        /// "ardata" directly beneath the target, so aResTypeCount is not used for placement.
        /// </summary>
        public void makeAARdataRes(int aResTypeCount, A a, string rfilepath, RImage r, GameObject target, CymeRioImageTargetBehaviour targetbh)
        {
            Res res = a.ardata[0];

            //资源本身的AR
            GameObject resObj =
                new GameObject(res.name);
            resObj.transform.localPosition = Vector3.zero;

            // rtarget is positioned at the world origin before being parented to the target.
            GameObject rtarget = new GameObject("ardata");
            rtarget.transform.localPosition = Vector3.zero;
            rtarget.transform.parent = target.transform;

            resObj.transform.parent = rtarget.transform;


            // Sets the target's found mode to fast. This is the only resource type here that
            // changes it.
            targetbh.foundmode = FoundMode.fast;
            AARDataResBehaviour irb = resObj.AddComponent<AARDataResBehaviour>();
            targetbh.addEventOnceOnImageTargetFound(irb.OnImageTargetFound);
            targetbh.addEventOnceOnImageTargetLost(irb.OnImageTargetLost);
            targetbh.addEventOnceOnQRcodeFound(irb.OnQRcodeTargetFound);
            // There is no IconSpriteBehaviour in this case, so nothing is linked to an icon.
            irb.setRImage(r);
            irb.itemIndex = 0;
            irb.items = a.ardata;
        }

        /// <summary>
        /// Returns without downloading, and without calling cb, when r or a is null, when every
        /// resource list is null or empty, or when r.uid is already registered.
        /// </summary>
        public void createTrackerAndTargets(RImage r, A a, List<AR> ars, int regedImageCount, Util.CallBackDone cb =null)
        {
            if (r == null || a == null)
            {
                return;
            }
            //处理资源类型
            int resCount = getAllResCount(a.audio, a.image, a.map, a.tel, a.text, a.url, a.video, a.web,a.assetbundle,a.unity3d,a.ardata);
            if (resCount == 0)
            {
                return;
            }
            // First duplicate check, made before any download starts.
            if( Util.uidMap.Contains(r.uid) ){
                return;
            }


            // Util.getFileByCache fetches the reference image, passing r.version and
            // r.expireHours, and reports a state. Everything below runs in that callback.
            Util.getFileByCache(null, 0, r.url, r.version, r.expireHours, (index, state, rfilepath, www, useCached, percent,oriurl) =>
            {
                // A LOADING state here is treated as timed out and ignored, and cb is not called
                // for it.
                if (state == DownloadImage.STATE.LOADING)
                {//已经超时了，无需理会
                    return;
                }
                // Only SUCCESS builds a target. Any other state falls through to cb.
                if (state == DownloadImage.STATE.SUCCESS)
                {
                    //防止加载中，重复添加
                    if (Util.uidMap.Contains(r.uid))
                    {
                        // A second check is needed because another request for the same uid may
                        // have finished while this download ran. Returning here also skips cb.
                        return;
                    }
                    Debug.Log("filepath:" + rfilepath);
                    //生成aar json中包含的图标和AR
                    GameObject target = newImageTarget(r.uid,allARdata.transform);
                    CymeRioImageTargetBehaviour targetbh = target.GetComponent<CymeRioImageTargetBehaviour>();
                    // Backslashes become forward slashes, and the file is loaded from absolute
                    // storage. The target's name, which is the uid, is passed as the target name.
                    targetbh.SetupWithImage(rfilepath.Replace("\\", "/"), EasyAR.StorageType.Absolute, target.name);
                    targetbh.rimage = r;

                    // Numbers the icons in the order below. Each call takes the current value and
                    // then increments it. If only video and audio exist, they get 0 and 1 and sit
                    // at x = 0 and 0.18.
                    int aResTypeCount = 0;
                    if (!Util.isEmpty(a.video))
                    {
                        makeAVideoRes(aResTypeCount++, a, rfilepath, r, target, targetbh);
                    }
                    if (!Util.isEmpty(a.web))
                    {
                        makeAWebRes(aResTypeCount++, a, rfilepath, r, target, targetbh);
                    }
                    if (!Util.isEmpty(a.tel))
                    {
                        makeATelRes(aResTypeCount++, a, rfilepath, r, target, targetbh);
                    }
                    if (!Util.isEmpty(a.audio))
                    {
                        makeAAudioRes(aResTypeCount++, a, rfilepath, r, target, targetbh);
                    }
                    if (!Util.isEmpty(a.text))
                    {
                        makeATextRes(aResTypeCount++, a, rfilepath, r, target, targetbh);
                    }
                    if (!Util.isEmpty(a.map))
                    {
                        makeAMapRes(aResTypeCount++, a, rfilepath, r, target, targetbh);
                    }
                    if (!Util.isEmpty(a.url))
                    {
                        makeAUrlRes(aResTypeCount++, a, rfilepath, r, target, targetbh);
                    }
                    if (!Util.isEmpty(a.image))
                    {
                        makeAImageRes(aResTypeCount++, a, rfilepath, r, target, targetbh);
                    }

                    // Ardata takes a slot from aResTypeCount even though it creates no icon. This
                    // shifts any later asset-bundle or unity3d icon one 0.18 step along x.
                    if (!Util.isEmpty(a.ardata))
                    {
                        makeAARdataRes(aResTypeCount++, a, rfilepath, r, target, targetbh);
                    }

                    if (!Util.isEmpty(a.assetbundle))
                    {
                        makeAAssetBundleRes(aResTypeCount++, a, rfilepath, r, target, targetbh);
                    }

                    if (!Util.isEmpty(a.unity3d))
                    {
                        makeAUnity3DRes(aResTypeCount++, a, rfilepath, r, target, targetbh);
                    }

                    // Binding happens only after all resources are attached. The entry is then
                    // registered in Util.uidMap, which the duplicate checks above read.
                    targetbh.Bind(maintrackerbh);
                    AREntry entry = new AREntry(r.uid, r.uid, maintrackerbh, targetbh, a);
                    Util.uidMap.put(entry.uid, entry);
                }
                // cb receives every state except LOADING, including SUCCESS after registration and
                // any failure state.
                if (cb != null)
                {
                    cb(state);
                }

            });
        }


        /// <summary>
        /// Sums Count over the given lists and skips null ones; a null params array gives 0. For
        /// example, lists of 2, null and 3 give 5.
        /// </summary>
        public int getAllResCount(params List<Res>[] ress)
        {
            int count = 0;
            if (ress != null)
            {
                foreach (var rs in ress)
                {
                    if (rs == null)
                    {
                        continue;
                    }
                    count += rs.Count;
                }
            }
            return count;
        }


        /// <summary>
        /// Clones tackerPrefab at the origin and places it under the object tagged "Trackers". An
        /// object with that tag must exist for the parent lookup to succeed.
        /// </summary>
        public GameObject newTracker(string name)
        {
            GameObject res = GameObject.Instantiate(tackerPrefab, new Vector3(), Quaternion.identity);
            res.name = name;
            res.transform.parent = GameObject.FindGameObjectWithTag("Trackers").transform;
            return res;
        }

        public GameObject newImageTarget(string name, Transform parent)
        {
            // Creates the target at the world origin, directly under parent, and names it after
            // the uid.
            GameObject res = GameObject.Instantiate(imageTargetPrefab, new Vector3(), Quaternion.identity, parent);
            res.name = name;
            return res;
        }

        public GameObject newImageARes(string name)
        {
            // The prefab must carry AImageResBehaviour, which makeAImageRes fetches with
            // GetComponent.
            GameObject res = GameObject.Instantiate(imageAResPrefab, new Vector3(), Quaternion.identity);
            res.name = name;
            return res;
        }

        public GameObject newVideoARes(string name)
        {
            // The prefab must carry AVideoResBehaviour, which makeAVideoRes fetches with
            // GetComponent.
            GameObject res = GameObject.Instantiate(videoAResPrefab, new Vector3(), Quaternion.identity);
            res.name = name;
            return res;
        }


        public GameObject newSpritePrefab(GameObject parent, string name, int aResTypeCount)
        {
            // Creates the icon under parent, then sets its world position to spread icons 0.18
            // apart along x at height 0.01. For example, index 2 gives (0.36, 0.01, 0).
            GameObject res = GameObject.Instantiate(ASpriteprefab, parent.transform);
            res.name = name;
            res.transform.position = new Vector3(aResTypeCount * 0.18f, 0.01f, 0);
            return res;
        }

        public DeviceAbstractBehaviour deviceObject;
        public GameObject mainTracker;
        public GameObject tackerPrefab;
        /// <summary>
        /// Must carry CymeRioImageTargetBehaviour, which the download callback fetches from every
        /// new target.
        /// </summary>
        public GameObject imageTargetPrefab;
        public GameObject imageAResPrefab;
        public GameObject videoAResPrefab;
        private static System.Action<RecorderBaseBehaviour, RecorderBaseBehaviour.Status, string> mrecordStatusUpdate;
        private static Util.CallBackWaitTime callBackWaitTime;
    }
}
