/*
 * Bridges Unity and the native host app. deviceSendData2Unity handles JSON messages pushed by the
 * host, choosing a branch by their "action" field. The static process methods ask the host through
 * DeviceConnector for the launch scene and launch parameters. They copy the parameters into
 * CymeRio.Config through setConfigParam and load AR data from the network or from local storage.
 * Two seconds later processRuid opens the AR entry named by Config.ruid, fetching it from the
 * server first when uidMap lacks it. The static entry field links activeARByRuid to the
 * dialog-close handler.
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Device : MonoBehaviour {

    /// <summary>
    /// The entry most recently activated through a ruid; HandlerARDialogCloseButtonClick reads it
    /// when the AR dialog closes.
    /// </summary>
    private static CymeRio.AREntry entry;

    /// <summary>
    /// Expects a JSON object whose "action" string selects the branch. "wifichanged" and unknown
    /// actions do nothing. Parse errors and handler exceptions are only logged, never rethrown.
    /// </summary>
    public void deviceSendData2Unity(string jsonstr)
    {
        try
        {
            JsonData jd = JsonMapper.ToObject(jsonstr);
            if (CymeRio.Util.PSTR(jd, "action") == "wifichanged")
            {
            }
            else if(CymeRio.Util.PSTR(jd, "action") == "exit")
            {
                CymeRio.Util.exitScanner();
            }
            else if(CymeRio.Util.PSTR(jd, "action") == "debugInfo")
            {
                CymeRio.Util.setMemInfo(CymeRio.Util.PSTR(jd, "data"));
            }
            else if(CymeRio.Util.PSTR(jd, "action") == "GC")
            {
                CymeRio.Util.ARGCClean();
                GC.Collect();
            }
            else if(CymeRio.Util.PSTR(jd, "action") == "playvideoend")
            {
                // isPlayVideoFullScreen stays true for one more second after the host reports the
                // end of playback, because the lambda runs later through delaySeconds.
                CymeRio.Util.delaySeconds(1.0f, () =>
                {
                    CymeRio.Util.logText("full screen video end");
                    CymeRio.Util.isPlayVideoFullScreen = false;
                });
            }
        }
        catch (Exception e)
        {
            CymeRio.Util.logText(e.Message);
        }
    }
    
    /// <summary>
    /// Asks the host which scene to launch. In ChangeScene, an empty answer stays put. In MainAR,
    /// an empty answer loads ChangeScene and "MainAR" stays put. Any other name is loaded from
    /// either scene. When another scene is active nothing happens, and every exception is
    /// swallowed.
    /// </summary>
    public static void processScene4iOS()
    {
        string data = DeviceConnector.unitySendData2Device(new CymeRio.UnityMessage { action = "getLaunchScene" });
        CymeRio.Util.logText("launchScene:" + data);
        try
        {
            JsonData jd = JsonMapper.ToObject(data);
            if ("launchScene" == CymeRio.Util.PSTR(jd, "action"))
            {
                string scene = CymeRio.Util.PSTR(jd["data"], "scene");

                // Example: the active scene is MainAR and the host returns data {"scene":""}, so
                // the second branch loads ChangeScene.
                if (SceneManager.GetActiveScene().name == "ChangeScene")
                {
                    if (String.IsNullOrEmpty(scene))
                    {
                        return;
                    }
                    else
                    {
                        SceneManager.LoadScene(scene);
                    }
                }
                else if (SceneManager.GetActiveScene().name == "MainAR")
                {
                    if (String.IsNullOrEmpty(scene))
                    {
                        SceneManager.LoadScene("ChangeScene");
                    }
                    else
                    {
                        if (scene == "MainAR")
                        {
                            return;
                        }
                        else
                        {
                            SceneManager.LoadScene(scene);
                        }

                    }
                }
            }
        }
        catch (Exception )
        {
        }
    }
    /// <summary>
    /// On Android the active scene is never checked. Only a name other than empty or "MainAR"
    /// causes a load, and isOtherScene is set first so later code can tell the app started
    /// elsewhere.
    /// </summary>
    public static void processScene4Android()
    {
        string data = DeviceConnector.unitySendData2Device(new CymeRio.UnityMessage { action = "getLaunchScene" });
        CymeRio.Util.logText("launchScene:" + data);
        try
        {
            JsonData jd = JsonMapper.ToObject(data);
            if ("launchScene" == CymeRio.Util.PSTR(jd, "action"))
            {
                string scene = CymeRio.Util.PSTR(jd["data"], "scene");
                if (String.IsNullOrEmpty(scene) || scene == "MainAR")
                {
                    return;
                }
                else
                {
                    CymeRio.Util.isOtherScene = true;
                    SceneManager.LoadScene(scene);
                    return;
                }
            }
        }
        catch (Exception )
        {
        }
    }
    /// <summary>
    /// The order is: clear exiting, apply the launch data, resume AR, then load common AR data (or
    /// the local cache when offline) and the local read records. User-specific data and the
    /// other-app query follow only when online, and processRuid waits two seconds. This version has
    /// no try block, so a parse failure propagates to the caller.
    /// </summary>
    public static void processLaunchParam4IOs()
    {
        CymeRio.Config.exiting = false;


        string data = DeviceConnector.unitySendData2Device(new CymeRio.UnityMessage { action = "getLaunchParam" });
        CymeRio.Util.logText("launchParam:" + data);
        JsonData jd = JsonMapper.ToObject(data);
        if ("launchParam" == CymeRio.Util.PSTR(jd, "action"))
        {
            setConfigParam(jd["data"]);
            
            CymeRio.Util.arPause(false);
            

            // The network state is read once and reused by both online checks, so the two branches
            // cannot disagree within one launch.
            bool isNetworkOk = CymeRio.Util.networkIsConnected();
            if (isNetworkOk)
            {
                CymeRio.Util.getARData4Common();
            }
            else
            {
                CymeRio.Util.hint("网络未链接,请检查。", 3.0f);
                CymeRio.Util.logText("网络未链接");
                CymeRio.Config.loadLocalARdata();
            }
            CymeRio.Config.loadLocalUserRead();
            CymeRio.Config.loadLocalUserReadARDataWithNoLogin();
            if (isNetworkOk)
            {
                CymeRio.Util.getARData4User(CymeRio.Config.useruid);
                CymeRio.Util.getARData4UserUidFound(CymeRio.Config.useruid);
                processOtherAppQuery();

            }
            CymeRio.Util.delaySeconds(2f, () =>
            {
                processRuid();
            });
        }
    }
    /// <summary>
    /// Follows the same sequence as the iOS version, with three differences. arPause(false) is not
    /// called. The network is checked before the host call. Any exception is caught and logged.
    /// </summary>
    public static void processLaunchParamAndroid()
    {
        CymeRio.Config.exiting = false;

        try
        {
            bool isNetworkOk = CymeRio.Util.networkIsConnected();
            string data = DeviceConnector.unitySendData2Device(new CymeRio.UnityMessage { action = "getLaunchParam" });
            CymeRio.Util.logText("launchParam:" + data);
            JsonData jd = JsonMapper.ToObject(data);
            if ("launchParam" == CymeRio.Util.PSTR(jd, "action"))
            {
                setConfigParam(jd["data"]);

                if (isNetworkOk)
                {
                    CymeRio.Util.getARData4Common();
                }
                else
                {
                    CymeRio.Util.hint("网络未链接,请检查。", 3f);
                    CymeRio.Util.logText("网络未链接");
                    CymeRio.Config.loadLocalARdata();
                }
                CymeRio.Config.loadLocalUserRead();
                CymeRio.Config.loadLocalUserReadARDataWithNoLogin();
                if (isNetworkOk)
                {
                    CymeRio.Util.getARData4User(CymeRio.Config.useruid);
                    CymeRio.Util.getARData4UserUidFound(CymeRio.Config.useruid);
                    processOtherAppQuery();
                }
                CymeRio.Util.delaySeconds(2f, () =>
                {
                    processRuid();
                });
            }
        }
        catch (Exception e)
        {
            CymeRio.Util.logText(e.Message);
        }
    }

    /// <summary>
    /// The guard tests Config.query, but parameters are parsed from Config.uri. A parse exception
    /// ends the method with no request. The "u" parameter becomes the uid, and the whole parameter
    /// map is passed to getARData.
    /// </summary>
    private static void processOtherAppQuery()
    {
        if (!String.IsNullOrEmpty(CymeRio.Config.query))
        {
            HashMap<string> urlMap;
            try
            {
                urlMap = CymeRio.Util.getURLParams(CymeRio.Config.uri);
            }
            catch (System.Exception)
            {
                return;
            }
            if (urlMap != null)
            {
                string mapuid = urlMap.get("u");
                CymeRio.Util.getARData(mapuid, urlMap, (int state, string txtResult, JsonData data) =>
                {
                    if (state == 1)
                    {
                        CymeRio.PostResult postResult = JsonMapper.ToObject<CymeRio.PostResult>(txtResult);
                        if ("ok".Equals(postResult.state))
                        {
                        }
                    }
                });
            }
        }
    }

    /// <summary>
    /// Removes itself from the close event first, so one registration runs at most once. It then
    /// tells the last ruid-activated entry's image target that it was lost.
    /// </summary>
    private static void HandlerARDialogCloseButtonClick()
    {

        UIButtonMgr.eventOnARDialogClose -= HandlerARDialogCloseButtonClick;


        if (entry != null)
        {
            entry.imageTargetBehaviour.OnQRcodeTargetLost(entry.imageTargetBehaviour);
        }
    }

    /// <summary>
    /// Stores the entry in the static field before using it so the close handler can reach it
    /// later. Nothing happens when the image is already found. Otherwise it registers the one-shot
    /// close handler and reports a found QR target with an empty string, which brings up that
    /// entry's AR view.
    /// </summary>
    private static void activeARByRuid(string uid)
    {
        entry = CymeRio.Util.uidMap.get(uid);
        if (!entry.imageTargetBehaviour.isImageFound)
        {
            CymeRio.Util.logText("view ruid in unity:" + uid);
            UIButtonMgr.addEventOnceOnARDialogClose(HandlerARDialogCloseButtonClick);
            entry.imageTargetBehaviour.OnQRcodeTargetFound(entry.imageTargetBehaviour, String.Empty, out CymeRio.CymeRioImageTargetBehaviour iarImg);
        }
    }
    /// <summary>
    /// Runs only when the launch data carried a ruid. A uid already in uidMap is activated at once.
    /// Otherwise its AR data is posted for, and on state 1 with state "ok" it is handed to
    /// mainar.initARData. The uid is checked again in that callback, so activation happens only
    /// once initialization has registered it.
    /// </summary>
    private static void processRuid()
    {
        if (!String.IsNullOrEmpty(CymeRio.Config.ruid))
        {
            string uid = CymeRio.Config.ruid;
            if (CymeRio.Util.uidMap.Contains(uid))
            {
                activeARByRuid(uid);
            }
            else
            {
                CymeRio.Util.logText("QR post u:" + uid);
                CymeRio.Util.post("/show/app/scan/getARData", new { uid },
                  (int state, string txtResult, JsonData data) =>
                  {
                      if (state == 1)
                      {
                          CymeRio.PostResult postResult = JsonMapper.ToObject<CymeRio.PostResult>(txtResult);
                          if ("ok".Equals(postResult.state))
                          {
                              CymeRio.Util.mainar.initARData(uid, postResult.data.ARData, (int state2) =>
                              {

                                  if (CymeRio.Util.uidMap.Contains(uid))
                                  {
                                      activeARByRuid(uid);
                                  }
                              }, false);
                          }
                      }
                  }, false);
            }
        }
    }
    
    /// <summary>
    /// Copies the launch fields into Config. With a query, the saved user config is loaded first,
    /// and only non-empty useruid and sessionid values override it. Without a query, both are
    /// overwritten, even by empty strings. The mask and saved config follow, then user data when
    /// online, then logging is set and the host is told the debug state.
    /// </summary>
    public static void setConfigParam(JsonData data)
    {
        CymeRio.Config.launcher = CymeRio.Util.PSTR(data, "launcher");
        CymeRio.Config.query = CymeRio.Util.PSTR(data, "query");
        CymeRio.Config.isdebug = CymeRio.Util.PBOOL(data, "isdebug");
        CymeRio.Config.app = CymeRio.Util.PSTR(data, "app");
        CymeRio.Config.uri = CymeRio.Util.PSTR(data, "uri");
        CymeRio.Config.ruid = CymeRio.Util.PSTR(data, "ruid");
        CymeRio.Config.doaction = CymeRio.Util.PSTR(data, "doaction");
        CymeRio.Config.showSvrBase = CymeRio.Util.PSTR(data, "showSvrBase");
        if (!String.IsNullOrEmpty(CymeRio.Config.query))
        {
            CymeRio.Config.loadUserConfig();
            string useruid = CymeRio.Util.PSTR(data, "useruid");
            if (!String.IsNullOrEmpty(useruid))
            {
                CymeRio.Config.useruid = useruid;
            }

            string sessionid = CymeRio.Util.PSTR(data, "sessionid");
            if (!String.IsNullOrEmpty(sessionid))
            {
                CymeRio.Config.sessionid = sessionid;
            }

        }
        else
        {
            CymeRio.Config.useruid = CymeRio.Util.PSTR(data, "useruid");
            CymeRio.Config.sessionid = CymeRio.Util.PSTR(data, "sessionid");
        }
        CymeRio.Config.loadMask();
        CymeRio.Config.saveUserConfig();
        if (CymeRio.Util.networkIsConnected())
        {
            CymeRio.Util.getUserData();
        }
        CymeRio.Util.getARDataFromMap();
        CymeRio.Util.setShowLogInfo(CymeRio.Config.isdebug);
        try
        {
            // bool.ToString gives "True" or "False", so ToLower sends the host "true" or "false".
            DeviceConnector.unitySendData2Device(new CymeRio.UnityMessage { action = "showDebugInfo", data = CymeRio.Config.isdebug.ToString().ToLower() });
        }
        catch (Exception e)
        {
            CymeRio.Util.logText(e.Message);
        }
    }
    /// <summary>
    /// Builds launch data in the same shape setConfigParam reads, reusing the current isdebug and
    /// showSvrBase values.
    /// </summary>
    private static System.Object mockParam()
    {
        return new {
                action = "launchParam", data = new {
                    launcher = "wex5", app = "sx", useruid = string.Empty, isdebug = CymeRio.Config.isdebug, sessionid = "00000000000000000000000000000000", ruid = string.Empty, showSvrBase = CymeRio.Config.showSvrBase
                    }
                };
    }

    /// <summary>
    /// Answers a host request the way the host would: getLaunchParam gets the launch JSON from
    /// mockParam, and any other action gets "ok".
    /// </summary>
    public static string mockAndroidReturn(string data)
    {
        JsonData jsonData = JsonMapper.ToObject(data);
        if (CymeRio.Util.PSTR(jsonData, "action") == "getLaunchParam")
        {
            return JsonMapper.ToJson(mockParam());
        }
        return "ok";
    }
    public static string mockIOsReturn(string data)
    {
        return "ok";
    }
    /// <summary>
    /// Delivers the launch JSON through SendMessage to deviceSendData2Unity on the first object
    /// tagged "Device", if one exists.
    /// </summary>
    public static void mockIOsInvoke()
    {
        GameObject device = GameObject.FindGameObjectWithTag("Device");
        if (device != null)
        {
            device.SendMessage("deviceSendData2Unity", JsonMapper.ToJson(mockParam()));
        }
    }
}
