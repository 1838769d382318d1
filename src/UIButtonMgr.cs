/*
 * Keeps the AR scanner's on-screen controls and passes their clicks to other code through static
 * events. Every control exists twice: a _P copy on the portrait canvas and an _L copy on the
 * landscape canvas. Each setter updates both copies, so the hidden canvas is already correct when
 * the orientation flips, and Update swaps the canvases whenever Screen.width changes. Button
 * handlers either call Util directly (screenshot, recording, camera switch) or fire an event for
 * subscribers registered through the addEventOnce helpers. The static instance set in Awake is
 * used by the static AR dialog code, which places an image plane under a cloned target and loads
 * its texture from a cache or a download.
 */
using UnityEngine;
using System.Collections;
using CymeRio;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// Single scene component. The static members reach it through instance, which holds whichever copy
/// ran Awake last.
/// </summary>
public class UIButtonMgr : MonoBehaviour
{

    /// <summary>
    /// Every event below follows one pattern: a delegate type, a static event, a fire method that
    /// invokes it, and an add helper that subscribes the handler only when Util.isBindEvent does
    /// not report it as already bound. Calling the helper again with the same handler therefore
    /// adds nothing.
    /// </summary>
    public delegate void OnEnterScene();
    public static event OnEnterScene eventOnOnEnterScene;
    public static void addEventOnceOnEnterScene(OnEnterScene eventHandler)
    {
        if (!Util.isBindEvent(eventOnOnEnterScene, eventHandler))
        {
            eventOnOnEnterScene += eventHandler;
        }
    }
    public static void fireEnterScene()
    {
        eventOnOnEnterScene();
    }

    public delegate void OnARDialogClose();
    public static event OnARDialogClose eventOnARDialogClose;
    /// <summary>
    /// Handlers run first, and then the cloned dialog target is reported lost in stable mode. The
    /// finally block makes sure the UI teardown happens even if a handler or setTargetLost throws.
    /// It hides both close buttons, clears isInDialogMode and destroys the first child under
    /// Util.mainar.center.
    /// </summary>
    public static void fireARDialogClose(bool delayQRfound = true)
    {
        try
        {
            if (eventOnARDialogClose != null)
                eventOnARDialogClose();
            if (curCloneImageTargetBH != null)
                curCloneImageTargetBH.setTargetLost(curCloneImageTargetBH, FoundMode.stable);
        } finally
        {
            setActive(instance.dialogclose_P, false);
            setActive(instance.dialogclose_L, false);
            isInDialogMode = false;
            // Both checks are needed: GetChild(0) on an empty transform would throw instead of
            // returning null. DestroyImmediate removes the child within this call, so code running
            // later in the same frame no longer finds it.
            if (Util.mainar.center.childCount > 0 && Util.mainar.center.GetChild(0) != null)
                DestroyImmediate(Util.mainar.center.GetChild(0).gameObject);
        }
    }
    public static void addEventOnceOnARDialogClose(OnARDialogClose eventHandler)
    {
        if (!Util.isBindEvent(eventOnARDialogClose, eventHandler))
        {
            eventOnARDialogClose += eventHandler;
        }
    }

    public delegate void OnPchange();
    public static event OnPchange eventOnPchange;
    public static void fireOnPchange()
    {
        eventOnPchange();
    }
    public static void addEventOnceOnPchange(OnPchange eventHandler)
    {
        if (!Util.isBindEvent(eventOnPchange, eventHandler))
        {
            eventOnPchange += eventHandler;
        }
    }

    public delegate void OnPreButtonClick();
    public static event OnPreButtonClick eventOnPreButtonClick;
    public static void firePreButtonClick() { eventOnPreButtonClick(); }
    public static void addEventOnceOnPreButtonClick(OnPreButtonClick eventHandler)
    {
        if (!Util.isBindEvent(eventOnPreButtonClick, eventHandler))
        {
            eventOnPreButtonClick += eventHandler;
        }
    }

    public delegate void OnNextButtonClick();
    public static event OnNextButtonClick eventOnNextButtonClick;
    public static void fireNextButtonClick() { eventOnNextButtonClick(); }
    public static void addEventOnceOnNextButtonClick(OnNextButtonClick eventHandler)
    {
        if (!Util.isBindEvent(eventOnNextButtonClick, eventHandler))
        {
            eventOnNextButtonClick += eventHandler;
        }
    }

    public delegate void OnFullscreenButtonClick();
    public static event OnFullscreenButtonClick eventOnFullscreenButtonClick;
    public static void fireFullscreenButtonClick() { eventOnFullscreenButtonClick(); }
    public static void addEventOnceOnFullscreenButtonClick(OnFullscreenButtonClick eventHandler)
    {
        if (!Util.isBindEvent(eventOnFullscreenButtonClick, eventHandler))
        {
            eventOnFullscreenButtonClick += eventHandler;
        }
    }

    public delegate void OnFixaudioButtonClick();
    public static event OnFixaudioButtonClick eventOnFixaudioButtonClick;
    public static void fireFixaudioButtonClick() { eventOnFixaudioButtonClick(); }
    public static void addEventOnceOnFixaudioButtonClick(OnFixaudioButtonClick eventHandler)
    {
        if (!Util.isBindEvent(eventOnFixaudioButtonClick, eventHandler))
        {
            eventOnFixaudioButtonClick += eventHandler;
        }
    }

    public delegate void OnFixCloseaudioButtonClick();
    public static event OnFixCloseaudioButtonClick eventOnFixCloseaudioButtonClick;
    public static void fireFixCloseaudioButtonClick() { eventOnFixCloseaudioButtonClick(); }
    public static void addEventOnceOnFixCloseaudioButtonClick(OnFixCloseaudioButtonClick eventHandler)
    {
        if (!Util.isBindEvent(eventOnFixCloseaudioButtonClick, eventHandler))
        {
            eventOnFixCloseaudioButtonClick += eventHandler;
        }
    }

    public delegate void OnFix3dButtonClick();
    public static event OnFix3dButtonClick eventOnFix3dButtonClick;
    public static void fireFix3dButtonClick() { eventOnFix3dButtonClick(); }
    public static void addEventOnceOnFix3dButtonClick(OnFix3dButtonClick eventHandler)
    {
        if (!Util.isBindEvent(eventOnFix3dButtonClick, eventHandler))
        {
            eventOnFix3dButtonClick += eventHandler;
        }
    }

    public delegate void OnFixClose3dButtonClick();
    public static event OnFixClose3dButtonClick eventOnFixClose3dButtonClick;
    public static void fireFixClose3dButtonClick() { eventOnFixClose3dButtonClick(); }
    public static void addEventOnceOnFixClose3dButtonClick(OnFixClose3dButtonClick eventHandler)
    {
        if (!Util.isBindEvent(eventOnFixClose3dButtonClick, eventHandler))
        {
            eventOnFixClose3dButtonClick += eventHandler;
        }
    }

    public delegate void OnAImageButtonClick();
    public static event OnAImageButtonClick eventOnAImageButtonClick;
    public static void fireAImageButtonClick() { eventOnAImageButtonClick(); }
    public static void addEventOnceOnAImageButtonClick(OnAImageButtonClick eventHandler)
    {
        if (!Util.isBindEvent(eventOnAImageButtonClick, eventHandler))
        {
            eventOnAImageButtonClick += eventHandler;
        }
    }
     
    public delegate void OnAAudioButtonClick();
    public static event OnAAudioButtonClick eventOnAAudioButtonClick;
    public static void fireAAudioButtonClick() { eventOnAAudioButtonClick(); }
    public static void addEventOnceOnAAudioButtonClick(OnAAudioButtonClick eventHandler)
    {
        if (!Util.isBindEvent(eventOnAAudioButtonClick, eventHandler))
        {
            eventOnAAudioButtonClick += eventHandler;
        }
    }
     

    public delegate void OnAMapButtonClick();
    public static event OnAMapButtonClick eventOnAMapButtonClick;
    public static void fireAMapButtonClick() { eventOnAMapButtonClick(); }
    public static void addEventOnceOnAMapButtonClick(OnAMapButtonClick eventHandler)
    {
        if (!Util.isBindEvent(eventOnAMapButtonClick, eventHandler))
        {
            eventOnAMapButtonClick += eventHandler;
        }
    }
    public delegate void OnATelButtonClick();
    public static event OnATelButtonClick eventOnATelButtonClick;
    public static void fireATelButtonClick() { eventOnATelButtonClick(); }
    public static void addEventOnceOnATelButtonClick(OnATelButtonClick eventHandler)
    {
        if (!Util.isBindEvent(eventOnATelButtonClick, eventHandler))
        {
            eventOnATelButtonClick += eventHandler;
        }
    }
    public delegate void OnATextButtonClick();
    public static event OnATextButtonClick eventOnATextButtonClick;
    public static void fireATextButtonClick() { eventOnATextButtonClick(); }
    public static void addEventOnceOnATextButtonClick(OnATextButtonClick eventHandler)
    {
        if (!Util.isBindEvent(eventOnATextButtonClick, eventHandler))
        {
            eventOnATextButtonClick += eventHandler;
        }
    }

    public delegate void OnAUrlButtonClick();
    public static event OnAUrlButtonClick eventOnAUrlButtonClick;
    public static void fireAUrlButtonClick() { eventOnAUrlButtonClick(); }
    public static void addEventOnceOnAUrlButtonClick(OnAUrlButtonClick eventHandler)
    {
        if (!Util.isBindEvent(eventOnAUrlButtonClick, eventHandler))
        {
            eventOnAUrlButtonClick += eventHandler;
        }
    }

    public delegate void OnAVideoButtonClick();
    public static event OnAVideoButtonClick eventOnAVideoButtonClick;
    public static void fireAVideoButtonClick() { eventOnAVideoButtonClick(); }
    public static void addEventOnceOnAVideoButtonClick(OnAVideoButtonClick eventHandler)
    {
        if (!Util.isBindEvent(eventOnAVideoButtonClick, eventHandler))
        {
            eventOnAVideoButtonClick += eventHandler;
        }
    }

    public delegate void OnAWebButtonClick();
    public static event OnAWebButtonClick eventOnAWebButtonClick;
    public static void fireAWebButtonClick() { eventOnAWebButtonClick(); }
    public static void addEventOnceOnAWebButtonClick(OnAWebButtonClick eventHandler)
    {
        if (!Util.isBindEvent(eventOnAWebButtonClick, eventHandler))
        {
            eventOnAWebButtonClick += eventHandler;
        }
    }
    public delegate void OnAAssetBundleButtonClick();
    public static event OnAAssetBundleButtonClick eventOnAAssetBundleButtonClick;
    public static void fireAAssetBundleButtonClick() { eventOnAAssetBundleButtonClick(); }
    public static void addEventOnceOnAAssetBundleButtonClick(OnAAssetBundleButtonClick eventHandler)
    {
        if (!Util.isBindEvent(eventOnAAssetBundleButtonClick, eventHandler))
        {
            eventOnAAssetBundleButtonClick += eventHandler;
        }
    }
    public delegate void OnAUnity3dButtonClick();
    public static event OnAUnity3dButtonClick eventOnAUnity3dButtonClick;
    public static void fireAUnity3dButtonClick() { eventOnAUnity3dButtonClick(); }
    public static void addEventOnceOnAUnity3dButtonClick(OnAUnity3dButtonClick eventHandler)
    {
        if (!Util.isBindEvent(eventOnAUnity3dButtonClick, eventHandler))
        {
            eventOnAUnity3dButtonClick += eventHandler;
        }
    }

    public delegate void OnAWifiButtonClick();
    public static event OnAWifiButtonClick eventOnAWifiButtonClick;
    public static void fireAWifiButtonClick() { eventOnAWifiButtonClick(); }
    public static void addEventOnceOnAWifiButtonClick(OnAWifiButtonClick eventHandler)
    {
        if (!Util.isBindEvent(eventOnAWifiButtonClick, eventHandler))
        {
            eventOnAWifiButtonClick += eventHandler;
        }
    }

    public delegate void OnZuoClick();
    public static event OnZuoClick eventOnZuoClick;
    public static void fireZuoClick() { eventOnZuoClick(); }
    public static void addEventOnceOnZuoClick(OnZuoClick eventHandler)
    {
        if (!Util.isBindEvent(eventOnZuoClick, eventHandler))
        {
            eventOnZuoClick += eventHandler;
        }
    }

    public delegate void OnYouClick();
    public static event OnYouClick eventOnYouClick;
    public static void fireYouClick() { eventOnYouClick(); }
    /// <summary>
    /// The event is declared before its delegate type, which C# allows. Unlike the other fire
    /// methods, fireSlamShowButtonClick is an instance method, and it is reached through
    /// slamShowAction.
    /// </summary>
    public static event OnSlamShowClick eventOnSlamShowClick;
    public delegate void OnSlamShowClick();
    /// <summary>
    /// Slam显示按钮单击触发事件
    /// </summary> 
    public void fireSlamShowButtonClick()
    {
        eventOnSlamShowClick();
    }

    public static void addEventSlamShowButtonClick(OnSlamShowClick eventHandler)
    {
        if (!Util.isBindEvent(eventOnSlamShowClick, eventHandler))
        {
            eventOnSlamShowClick += eventHandler;
        }
    }

    public static void addEventOnceOnYouClick(OnYouClick eventHandler)
    {
        if (!Util.isBindEvent(eventOnYouClick, eventHandler))
        {
            eventOnYouClick += eventHandler;
        }
    }


    /// <summary>
    /// Assigned in Awake. The static dialog methods read buttons and the plane prefab through it,
    /// and they start coroutines on it.
    /// </summary>
    public static UIButtonMgr instance = null;
    /// <summary>
    /// True from showARDialog until fireARDialogClose's finally block runs.
    /// </summary>
    public static bool isInDialogMode;
    /// <summary>
    /// Length of the recording countdown in one-second ticks. Recording stops by itself once the
    /// countdown reaches the end.
    /// </summary>
    public int maxrectimesecound = 30;

    public CanvasScaler cav_P;
    public CanvasScaler cav_L;
    /// <summary>
    /// Last Screen.width that was seen. Update compares it with the current width to detect a
    /// rotation or resize.
    /// </summary>
    int scw;
    bool isLand = false;

    public Button startrec_P;
    public Button startrec_L;
    public Button stoprec_P;
    public Button stoprec_L;
    public Text reccounter_P;
    public Text reccounter_L;


    public Button p_P;
    public Button p_L;
    public Button p240_P;
    public Button p240_L;
    public Button p480_P;
    public Button p480_L;
    public Button p720_P;
    public Button p720_L;
    public Button camerareverse_P;
    public Button camerareverse_L;


    public Button fullscreen_P;
    public Button fullscreen_L;
    public Button pre_P;
    public Button pre_L;
    public Button next_P;
    public Button next_L;
    public Text page_P;
    public Text page_L;

    public Button fix3d_P;
    public Button fix3d_L;
    public Button fixclose3d_P;
    public Button fixclose3d_L;

    public Button dialogclose_P;
    public Button dialogclose_L;
    public GameObject loading_P;
    public GameObject loading_L;
    public RectTransform scanLine_P;
    public RectTransform scanLine_L;

    public Text hint_P;
    public Text hint_L;

    public Button fixaudio_P;
    public Button fixaudio_L;
    public Button fixcloseaudio_P;
    public Button fixcloseaudio_L;

    public Text progress_P;
    public Text progress_L;

    public Button fastview_P;
    public Button fastview_L;
    public Button normalview_P;
    public Button normalview_L;

    public Button scene_P;
    public Button scene_L;

    public Button zuo_P;
    public Button zuo_L;
    public Button you_P;
    public Button you_L;

    public SpriteRenderer mask;

    public GameObject dialogImgPlane;

    /// <summary>
    /// Both fields are set by showARDialog. fireARDialogClose reads the clone to report it lost.
    /// </summary>
    public static CymeRioImageTargetBehaviour curImageTarget4Dialog;
    public static CymeRioImageTargetBehaviour curCloneImageTargetBH;

    public Button slamShow_L;
    public Button slamShow_P;

    /// <summary>
    /// 截图音效图片
    /// </summary>
    public AudioSource picaudio;

    /// <summary>
    /// Set true when the countdown coroutine starts. It goes false only after stopRecScreen reports
    /// DONE_COMPLETE. The countdown loop also reads it to end early.
    /// </summary>
    public bool recing = false;
    /// <summary>
    /// Tracks whether the three resolution choices are shown. Each togglePselectButtonState call
    /// flips it.
    /// </summary>
    bool showingPselectBtns = false;
    public Image piamg_L;
    public Image piamg_P;

    public Sprite p240;
    public Sprite p480;
    public Sprite p720;


    /// <summary>
    /// Null references are ignored, so a layout can leave a copy unassigned. SetActive is called
    /// only when the state actually differs, which avoids re-triggering enable and disable
    /// callbacks.
    /// </summary>
    private static void setActive(UIBehaviour trans, bool active)
    {
        if (trans == null)
            return;
        if (trans.gameObject.activeSelf != active)
            trans.gameObject.SetActive(active);
    }

    /// <summary>
    /// instance and scw are set before orichange, so the right canvas is already active before the
    /// first frame.
    /// </summary>
    void Awake()
    {
        instance = this;
        scw = Screen.width;
        orichange(); 
    }

    void Start()
    {
        // The start buttons stay hidden on platforms where Util.canRecScreen returns false.
        bool canrecscreen = CymeRio.Util.canRecScreen();
        setActive(startrec_P, canrecscreen);
        setActive(startrec_L, canrecscreen);

        // Calls checkScanLine once per second, starting one second after Start.
        InvokeRepeating("checkScanLine", 1, 1);

    }

    public void checkScanLine()
    {
        // GetComponentsInChildren without includeInactive counts only active targets. The scan
        // guide appears only when there is none at all.
        if (Util.mainar.allARdata.GetComponentsInChildren<CymeRioImageTargetBehaviour>().Length == 0)
        {
            // 如果用户长时间没有发现物体，显示指导动画

            Util.showScanLine();
        }
    }




    void Update()
    {

        // Only the width is compared. A rotation swaps width and height, so it changes the width
        // and triggers orichange.
        if (scw != Screen.width)
        {
            scw = Screen.width;
            orichange();
        }

        // Called every frame, so the mask follows any layout or camera change.
        Util.resetMaskPos();

    }

    void orichange()
    {
        // A square screen (width equal to height) counts as portrait.
        isLand = Screen.width > Screen.height;
        setActive(cav_P, !isLand);
        setActive(cav_L, isLand);
        reSetScanLine();
    }

    #region 点击事件

    public void backAction()
    {
        Util.exitScanner();
    }

    public void startRecAction()
    {
        doStartRec();
    }
    public void stopRecAction()
    {
        doStopRec();
    }

    public void dialogcloseAction()
    {
        fireARDialogClose();
    }


    public void zuoAction()
    {
        fireZuoClick();
    }
    public void youAction()
    {
        fireYouClick();
    }

    public void picAction()
    {
        // The name has second precision, e.g. SX-20240101120000.png, so two captures within the
        // same second get the same path.
        string picname = Application.persistentDataPath + "/screenshots/" + "SX-" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".png";
        Util.pic(picname, true, true);
        picaudio.Play();
    }

    /// <summary>
    /// fastViewAction and normalViewAction both flip the flag, so either button switches the mode.
    /// setFastView then shows the matching pair of buttons.
    /// </summary>
    public void fastViewAction()
    {
        Config.isFastView = !Config.isFastView;
        setFastView();
    }

    public void normalViewAction()
    {
        Config.isFastView = !Config.isFastView;
        setFastView();
    }

    public void setLoadingActive(bool toActive)
    {
        loading_P.SetActive(toActive);
        loading_L.SetActive(toActive);

    }



    public void setZuoYouActive(bool toActive)
    {
        setActive(zuo_P, toActive);
        setActive(zuo_L, toActive);
        setActive(you_P, toActive);
        setActive(you_L, toActive);
    }

    public void setSlamShowActive(bool toActive)
    {
        setActive(slamShow_L, toActive);
        setActive(slamShow_P, toActive);
    }

    /// <summary>
    /// height and width size the parent panel of both hint texts. sec is how long the hint stays
    /// visible before it is cleared.
    /// </summary>
    public void showHint(String txt, float sec = 2, int height = 80, int width = 580)
    {

        hint_P.text = txt;
        hint_L.text = txt;
        // Empty text blanks both labels. It leaves panel visibility unchanged and schedules no
        // timer.
        if (String.IsNullOrEmpty(txt))
            return;
        // Long texts grow the panel at 33 characters per 40-pixel line. For example, 100
        // characters gives 100/33 + 1 = 4 lines, so height 160. Texts of up to 66 characters keep
        // the height that was passed in.
        if (txt.Length > 33 * 2)
        {
            int line = (txt.Length / 33) + 1;
            height = 40 * line;
        }
        RectTransform hintrecttransform_P = hint_P.GetComponent<RectTransform>();
        RectTransform hintrecttransform_L = hint_L.GetComponent<RectTransform>();
        (hintrecttransform_P.parent as RectTransform).sizeDelta = new Vector2(width, height);
        (hintrecttransform_L.parent as RectTransform).sizeDelta = new Vector2(width, height);
        hint_P.transform.parent.gameObject.SetActive(true);
        hint_L.transform.parent.gameObject.SetActive(true);
        Util.delaySeconds(sec, () =>
        {
            // If a newer hint replaced the text in the meantime, this older timer leaves that hint
            // alone and does not hide it early.
            if (hint_P.text != txt)
                return;
            hint_P.text = string.Empty;
            hint_L.text = string.Empty;
            hint_P.transform.parent.gameObject.SetActive(false);
            hint_L.transform.parent.gameObject.SetActive(false);
        });
    }


    /// <summary>
    /// The fix button is only touched in fast view. The close button is always set to the opposite
    /// of toActive, so the two alternate.
    /// </summary>
    public void canFix3d(Boolean toActive)
    {
        if (Config.isFastView)
        {
            setActive(fix3d_P, toActive);
            setActive(fix3d_L, toActive);
        }
        setActive(fixclose3d_P, !toActive);
        setActive(fixclose3d_L, !toActive);
    }
    public void canFixAudio(Boolean toActive)
    {
        if (Config.isFastView)
        {
            setActive(fixaudio_P, toActive);
            setActive(fixaudio_L, toActive);
        }
        setActive(fixcloseaudio_P, !toActive);
        setActive(fixcloseaudio_L, !toActive);
    }

    public void setFastView()
    {
        setActive(fastview_P, Config.isFastView);
        setActive(fastview_L, Config.isFastView);
        setActive(normalview_P, !Config.isFastView);
        setActive(normalview_L, !Config.isFastView);
    }

    public void setSceneActive(Boolean toActive)
    {
        setActive(scene_P, toActive);
        setActive(scene_L, toActive);
    }

    public void setScanLineActive(Boolean toActive)
    {
        scanLine_P.gameObject.SetActive(toActive);
        scanLine_L.gameObject.SetActive(toActive);
    }

    public void reSetScanLine()
    {
    }

    /// <summary>
    /// The countdown starts only after the platform confirms recording began with DONE_COMPLETE.
    /// Any other state leaves the UI unchanged.
    /// </summary>
    void doStartRec()
    {
        Util.startRecScreen((int state) =>
        {
            if (state == Util.DONE_COMPLETE)
            {
                StartCoroutine(_doStartRec());
            }
        });
    }

    IEnumerator _doStartRec()
    {

        recing = true;
        setRecButtonState();
        // With the default of 30, the counter shows 30, 29, and so on down to 1, one second apart.
        // The loop ends early if recing turns false.
        for (int i = 0; i < maxrectimesecound && recing; i++)
        {
            reccounter_P.text = (maxrectimesecound - i) + "";
            reccounter_L.text = (maxrectimesecound - i) + "";
            yield return new WaitForSeconds(1.0f);
        }
        // Reached when the countdown expires while still recording. The stop is then requested
        // automatically.
        if (recing)
            doStopRec();
    }

    void doStopRec()
    {
        // recing and the buttons change only when the stop completes. On any other state the stop
        // button stays visible.
        Util.stopRecScreen((int state) =>
        {
            if (state == Util.DONE_COMPLETE)
            {
                recing = false;
                setRecButtonState();
            }
        });
    }

    /// <summary>
    /// The start and stop buttons alternate, and the counter is visible only while recording.
    /// </summary>
    void setRecButtonState()
    {
        setActive(startrec_L, !recing);
        setActive(startrec_P, !recing);
        setActive(stoprec_L, recing);
        setActive(stoprec_P, recing);
        setActive(reccounter_L, recing);
        setActive(reccounter_P, recing);
    }

    /// <summary>
    /// Unlike canFix3d, the close button follows toActive here rather than its opposite. The fix
    /// button again changes only in fast view.
    /// </summary>
    public void setFix3dFunction(Boolean toActive)
    {
        if (Config.isFastView)
        {
            setActive(fix3d_P, toActive);
            setActive(fix3d_L, toActive);
        }
        setActive(fixclose3d_P,toActive);
        setActive(fixclose3d_L,toActive);
    }

 

    public void setFixClose3dActive(Boolean toActive)
	{
		setActive(fixclose3d_P, toActive);
		setActive(fixclose3d_L, toActive);
	}

    

    /// <summary>
    /// Outside fast view this call changes nothing.
    /// </summary>
    public void setFix3dActive(Boolean toActive)
    {
        if (Config.isFastView)
        {
            setActive(fix3d_P, toActive);
            setActive(fix3d_L, toActive);
        }

    }

    /// <summary>
    /// Audio counterpart of setFix3dFunction: the fix and close-fix buttons are set to the same
    /// value.
    /// </summary>
    public void setFixaudioFunction(Boolean toActive)
    {
        if (Config.isFastView)
        {
            setActive(fixaudio_P, toActive);
            setActive(fixaudio_L, toActive);
        }
        setActive(fixcloseaudio_P, toActive);
        setActive(fixcloseaudio_L, toActive);
    }


    public void setFixCloseaudioActive(Boolean toActive)
    {
        setActive(fixcloseaudio_P, toActive);
        setActive(fixcloseaudio_L, toActive);
    }

    /// <summary>
    /// Outside fast view this call changes nothing.
    /// </summary>
    public void setFixaudioActive(Boolean toActive)
    {

        if (Config.isFastView)
        {
            setActive(fixaudio_P, toActive);
            setActive(fixaudio_L, toActive);
        }

    }

    public void setCommonProgressActive(Boolean toActive)
    {
        setActive(progress_P, toActive);
        setActive(progress_L, toActive);
    }
    public void setCommonProgressText(String txt = "")
    {
        progress_P.text = txt;
        progress_L.text = txt;
    }




    #region 截图区域分辨率功能代码
    /// <summary>
    /// Flips the resolution list open or closed. It also refreshes the icon so it matches
    /// Util.curP.
    /// </summary>
    void togglePselectButtonState()
    {
        showingPselectBtns = !showingPselectBtns;
        setActive(p240_L, showingPselectBtns);
        setActive(p240_P, showingPselectBtns);
        setActive(p480_L, showingPselectBtns);
        setActive(p480_P, showingPselectBtns);
        setActive(p720_L, showingPselectBtns);
        setActive(p720_P, showingPselectBtns);
        refreshPState();
    }

    /// <summary>
    /// Maps Util.curP 0, 1 and 2 to the 240, 480 and 720 sprites. Any other value leaves the
    /// current icon unchanged.
    /// </summary>
    public void refreshPState()
    {
        if (Util.curP == 0)
        {
            piamg_L.sprite = p240;
            piamg_P.sprite = p240;
        }
        else if (Util.curP == 1)
        {
            piamg_L.sprite = p480;
            piamg_P.sprite = p480;
        }
        else if (Util.curP == 2)
        {
            piamg_L.sprite = p720;
            piamg_P.sprite = p720;
        }
    }

    public void pAction()
    {
        togglePselectButtonState();

    }
    /// <summary>
    /// curP is set before the event fires, so subscribers read the new value. The toggle that
    /// follows closes the list that was open and updates the icon.
    /// </summary>
    public void p240Action()
    {
        Util.curP = 0;
        fireOnPchange();
        togglePselectButtonState();
    }
    public void p480Action()
    {
        Util.curP = 1;
        fireOnPchange();
        togglePselectButtonState();
    }
    public void p720Action()
    {
        Util.curP = 2;
        fireOnPchange();
        togglePselectButtonState();
    }

    #endregion
    public void cameraReverseAction()
    {
        Util.reverseCamera();
    }

    public void preAction()
    {
        firePreButtonClick();
    }

    public void nextAction()
    {
        fireNextButtonClick();
    }

    public void fullscreenAction()
    {
        fireFullscreenButtonClick();
    }

    public void fix3dAction()
    {
        fireFix3dButtonClick();
    }

    public void fixclose3dAction()
    {
        fireFixClose3dButtonClick();
    }

    public void fixaudioAction()
    {
        fireFixaudioButtonClick();
    }

    public void fixcloseaudioAction()
    {
        fireFixCloseaudioButtonClick();
    }

    public void enterSceneAction()
    {
        fireEnterScene();
    }

    public void slamShowAction()
    {
        fireSlamShowButtonClick();
    }

    #endregion
    /// <summary>
    /// Shows or hides the whole image-paging group, fullscreen included, together.
    /// </summary>
    public void setImageNavActive(Boolean toActive)
    {
        setActive(pre_P, toActive);
        setActive(pre_L, toActive);
        setActive(next_P, toActive);
        setActive(next_L, toActive);
        setFullScreenActive(toActive);
        setActive(page_P, toActive);
        setActive(page_L, toActive);
    }

    public void setFullScreenActive(Boolean toActive)
	{
		setActive(fullscreen_P, toActive);
		setActive(fullscreen_L, toActive);
	}

    public void setPActive(Boolean toActive)
    {
        setActive(p_P, toActive);
        setActive(p_L, toActive);
    }

    /// <summary>
    /// These disable pre and next without hiding them, so the layout stays put at the first or last
    /// page.
    /// </summary>
    public void setPreButtonEnabled(Boolean isEnabled)
    {
        pre_P.interactable = isEnabled;
        pre_L.interactable = isEnabled;
    }
    public void setNextButtonEnabled(Boolean isEnabled)
    {
        next_P.interactable = isEnabled;
        next_L.interactable = isEnabled;
    }

    public void setPageText(String text)
    {
        page_P.text = text;
        page_L.text = text;
    }
    #region ARDialog

    /// <summary>
    /// Enters dialog mode and shows the clone in fast-found mode. It then builds an image plane
    /// under the clone, sized to the target's aspect ratio, and starts loading the image. It reads
    /// instance, so Awake must already have run.
    /// </summary>
    public static void showARDialog(CymeRioImageTargetBehaviour imageTargetBH, CymeRioImageTargetBehaviour cloneImageTargetBH, Util.CallBackDone done = null)
    {
        isInDialogMode = true;

        curImageTarget4Dialog = imageTargetBH;
        curCloneImageTargetBH = cloneImageTargetBH;
        cloneImageTargetBH.setTargetFound(cloneImageTargetBH, FoundMode.fast);
        setActive(instance.dialogclose_P, true);
        setActive(instance.dialogclose_L, true);


        // The transform is reset before the -90° X rotation, so the result does not depend on the
        // clone's earlier pose.
        cloneImageTargetBH.hasZhuni = false;
        cloneImageTargetBH.transform.localPosition = Vector3.zero;
        cloneImageTargetBH.transform.localRotation = Quaternion.identity;
        cloneImageTargetBH.transform.Rotate(new Vector3(-90, 0, 0));
        GameObject dialogImgPlane = Instantiate<GameObject>(instance.dialogImgPlane, cloneImageTargetBH.transform);
        Vector2 dialogSize = cloneImageTargetBH.Size;
        // A zero width would divide by zero below, so the size falls back to 1 by 1.
        if (dialogSize.x == 0)
        {
            cloneImageTargetBH.Size = new Vector2(1, 1);
            dialogSize = cloneImageTargetBH.Size;
        }
        Vector3 oldScale = dialogImgPlane.transform.localScale;
        // Keeps the plane's aspect equal to the target's. For example, a scale x of 1 and a size
        // of (2, 1) gives z = 1 × 1 / 2 = 0.5.
        float newZ = (oldScale.x * dialogSize.y) / dialogSize.x;
        dialogImgPlane.transform.localPosition = new Vector3(0, -0.01f, 0);
        dialogImgPlane.transform.localScale = new Vector3(oldScale.x, oldScale.y, newZ);
        // The plane stays invisible until afterLoadTexture enables it, so no blank plane flashes
        // before the texture arrives.
        dialogImgPlane.GetComponent<MeshRenderer>().enabled = false;
        loadImage(dialogImgPlane, cloneImageTargetBH);

        // done is reported right after loading starts, not after the image appears.
        if (done != null)
            done(Util.DONE_COMPLETE);

    }
    #endregion

    #region showDialog Image code
    /// <summary>
    /// A texture cached under the same url and version is used at once. Otherwise the file is
    /// fetched through the file cache and decoded in wwwload.
    /// </summary>
    static void loadImage(GameObject imgp, CymeRioImageTargetBehaviour cloneImageTargetBH)
    {


        RImage img = cloneImageTargetBH.rimage;

        if (Util.textureMgr.hasTexture(img.url, img.version))
        {
            imgp.gameObject.GetComponent<MeshRenderer>().material.mainTexture = Util.textureMgr.getTexture(img.url, img.version);
            afterLoadTexture(imgp);
            return;
        }

        // Only SUCCESS is handled, so on any other state the plane stays hidden. The coroutine
        // runs on instance because a static method cannot start one itself.
        Util.getFileByCache (null, 0, img.url, img.version, img.expireHours, (int index, int state, string filepath, WWW www, bool useCached, float percent, string oriurl) =>
        {
            if (state == DownloadImage.STATE.SUCCESS)
            {

                instance.StartCoroutine(wwwload(imgp, img.name, filepath, img.url, img.version));

            }
        }, false);

    }

    static System.Collections.IEnumerator wwwload(GameObject imgp, string name, string filepath, string url, int version)
    {

        MeshRenderer render = imgp.GetComponent<MeshRenderer>();
        // If the prefab has no material, a Mobile/Diffuse material is created to receive the
        // texture.
        if (render.materials.Length == 0)
        {
            Shader shader = Shader.Find("Mobile/Diffuse");
            Material material = new Material(shader);
            render.material = material; 
        }

        WWW req = Util.getWWW(filepath);
        // Yields until the WWW request for the local file finishes. Only then is req.texture read.
        yield return req;
        Texture2D tex = req.texture;
        Debug.Log(" w.texture.format " + tex.format);
        render.material.mainTexture = tex;
        // Storing the texture under its url and version lets the next dialog for the same image
        // take the hasTexture shortcut in loadImage.
        Util.textureMgr.addTexture(url, version, render.material.mainTexture   );
        
        
        afterLoadTexture(imgp);
        // The request is disposed only after its texture is assigned and cached.
        req.Dispose();
        Util.ARGCClean();//release memory

    }

    /// <summary>
    /// Final step of both load paths: it makes the plane visible once its texture is set.
    /// </summary>
    static void afterLoadTexture(GameObject imgp)
    {
        MeshRenderer render = imgp.GetComponent<MeshRenderer>();
        render.enabled = true;
    }
    #endregion

}
