/*
 * Carries messages both ways between Unity and an Android Java class. unitySendData2Device
 * serializes a UnityMessage and returns the Java reply synchronously. The native side calls
 * deviceInvokeUnityMethod or deviceInvokeUnityMethodWithCallBack with InvokingData JSON. Messages
 * for Device.deviceSendData2Unity go straight to the device field, and all others are routed to
 * GameObjects by tag, then by name. The callback variant invokes the method by reflection and
 * sends its result back with the caller's callback id.
 */
using UnityEngine;
using System;
using LitJson;
using System.Text;
using System.Reflection;

/// <summary>
/// One native request: script is the component type name, obj is a tag or object name, data is the
/// single string argument, and callback is echoed back in ReturnData.
/// </summary>
[Serializable]
public class InvokingData
{
    public string script;
    public string obj;
    public string method;
    public string data;
    public string callback;
}

[Serializable]
public class ReturnData
{
    public string callback;
    public string returnData;
}

public class DeviceConnector : MonoBehaviour
{
    private static Encoding utf8 = Encoding.UTF8;
    public Device device=null;
    void Start()
    {
        // Keeps this object alive across scene loads, so native calls still find it after
        // SceneManager.LoadScene.
        DontDestroyOnLoad(this.gameObject);
    }

    public static string unitySendData2Device(CymeRio.UnityMessage msg)
    {
        string json = utf8.GetString(utf8.GetBytes(JsonMapper.ToJson(msg)));
        Debug.Log("invoke native_sendData2Device with:" + json);
        using AndroidJavaObject jo = new AndroidJavaObject("com.elletor.cymerio.arshowlib.CymeRioUnityConnector");
        return jo.CallStatic<string>("sendData2Device", json);


    }

    private void deviceInvokeUnityMethod(string json)
    {
        InvokingData invkingData = JsonMapper.ToObject<InvokingData>(json);
        if (invkingData.obj == "Device" && invkingData.method == "deviceSendData2Unity")
        {
            device.deviceSendData2Unity(invkingData.data);
        }else
        {
            //此处通过反射进行Unity中的函数回调

            GameObject[] objs = GameObject.FindGameObjectsWithTag(invkingData.obj);
            // The tag lookup comes first, and every object with the tag gets the message. Only
            // when none has the tag does it fall back to one object found by name, and a missing
            // object is ignored.
            if (objs.Length == 0)
            {
                GameObject obj = GameObject.Find(invkingData.obj);
                if (obj)
                {
                    obj.SendMessage(invkingData.method, invkingData.data);
                }
            }
            else
            {
                foreach (GameObject obj in objs)
                {
                    if (obj)
                    {
                        obj.SendMessage(invkingData.method, invkingData.data);
                    }
                }
            }
        }
    }

    private void deviceInvokeUnityMethodWithCallBack(string json)
    {
        InvokingData invkingData = JsonMapper.ToObject<InvokingData>(json);
        if (invkingData.obj == "Device" && invkingData.method == "deviceSendData2Unity")
        {
            device.deviceSendData2Unity(invkingData.data);
        }
        else
        {
            //此处通过反射进行Unity中的函数回调

            GameObject[] objs = GameObject.FindGameObjectsWithTag(invkingData.obj);
            if (objs.Length == 0)
            {
                GameObject obj = GameObject.Find(invkingData.obj);
                invokeCallBack(obj, invkingData);

            }
            else
            {
                foreach (GameObject obj in objs)
                {
                    invokeCallBack(obj, invkingData);
                }
            }
        }
    }

    private void invokeCallBack(GameObject gobj, InvokingData c)
    {

        if (gobj)
        {
            Component script = gobj.GetComponent(c.script);
            if (script)
            {
                Type t = script.GetType();

                MethodInfo mi = t.GetMethod(c.method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);

                // Empty data means a null argument array, so the target must take no parameters;
                // otherwise it gets exactly one string.
                object[] param = null;
                if (!String.IsNullOrEmpty(c.data))
                {
                    param = new object[] { c.data };
                }
                object returnData = mi.Invoke(script, param);
                // A method that returns nothing, or returns null, yields a null returnData in the
                // JSON; anything else is sent as its ToString text.
                string callBackJson = JsonMapper.ToJson(new ReturnData()
                {
                    callback = c.callback,
                    returnData = (returnData == null) ? null : returnData.ToString()
                });
                callBackJson = utf8.GetString(utf8.GetBytes(callBackJson));
                nativeCallBack2Device(callBackJson);
            }
        }
    }

    private static void nativeCallBack2Device(string json)
    {
        Debug.Log("invoke nativeCallBack2Device with:" + json);
        using AndroidJavaObject jo = new AndroidJavaObject("com.elletor.cymerio.arshowlib.CymeRioUnityConnector");
        jo.CallStatic("callBack2Device", json);
    }
}
