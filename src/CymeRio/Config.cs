/*
 * Holds the app's global settings as static fields and keeps them in an arconfig folder under
 * Application.persistentDataPath: AR data, read history, the current merchant id and the login
 * pair. The load methods read the files and fall back to empty maps when nothing loads, and the
 * save methods write the in-memory state back. Read history is kept under the key "-1" while no
 * user is logged in. loadMask also posts the stored merchant id to the server and loads the mask
 * file named in the reply.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using LitJson;
namespace CymeRio
{
    public class Config
    {
        public static string scanVersion = "1.1.7";//扫描SDK 编译版本，人工维护
        public static bool exiting = false;

        public static string launcher = string.Empty;//作品触发路径，其值为U开头
        public static string useruid = string.Empty;//用户id
        public static string sessionid = string.Empty;//用户登录标记
        public static string app = string.Empty;//扫描纽带 SDK 包名

        public static bool isdebug = false;//是否 调试模式
        //test数据库 build.Scripts.Loader 线程在初始化参数的时候 进行替换
        public static string showSvrBase = "http://www.contentserver.example";
        public static string query = string.Empty;//其它打开参数
        public static string uri = string.Empty;//公众平台打开参数
        public static string ruid = string.Empty;
        public static string doaction = string.Empty;

        public static bool isFastView = false;//是否直接显示
        public static string curMcht = string.Empty;//当前商户惟一标示
        public static string appCommonUID = "3";//App登录的commonUID

        /// <summary>
        /// These two values are read from SystemInfo once, when the class is first initialized.
        /// </summary>
        public static string deviceModel = SystemInfo.deviceModel;//获取设备信息
        public static string deviceSystem = SystemInfo.operatingSystem; //操作系统
        public static string localIP = string.Empty;//本机IP
        public static string localMAC = string.Empty;//本机Mac地址
        public static string gatewayIP = string.Empty;//网关IP
        public static string gatewayMac = string.Empty;//网关Mac地址
        public static string SSID = string.Empty;//wifi名称 SSID

        // 本地存储的 ARData
        public static HashMap<ARData> local_ARData = new HashMap<ARData>();

        /// <summary>
        /// Maps a user key to the ruids that user has read; saveUserReadToLocalWithNoLogin keeps
        /// each list free of duplicates.
        /// </summary>
        public static HashMap<List<string>> local_userRead = new HashMap<List<string>>();

        public static string ToString(){
            // The placeholders are numbered out of order, so app comes first in the output even
            // though it is the sixth argument.
            return string.Format("app={5},launcher={0},useruid={1},sessionid={2},isdebug={3},showSvrBase={4},IP={6},MAC={7},gatewayIP={8},gatewayMac={9},SSID={10},query={11},uri={12},ruid={13},isFastView={14},scanVersion={15}",
                launcher,useruid,sessionid,isdebug,showSvrBase,app,localIP,localMAC,gatewayIP,gatewayMac,SSID,query,uri,ruid,isFastView,scanVersion);
        }

   
        /// <summary>
        /// A non-empty uid is always reported to the server, and it is also stored locally under
        /// "-1" only when no useruid is set. A null or empty uid does nothing.
        /// </summary>
        public static void handleReadUid(string uid){
            if (!string.IsNullOrEmpty(uid))
            {
                Util.postUserReadUid(uid);

                //在没有用户登录情况下， local_userRead的可用key为"-1"。
                //当Login后，local_userRead的可用key将变为 string useruid
                if (string.IsNullOrEmpty(useruid))
                {
                    saveUserReadToLocalWithNoLogin(uid);
                }
            }
        }

        #region ARdata 本地读取与存储
        //从文件读取 ARdata列表
        public static void loadLocalARdata(){
            string path = getLocalConfigPath()+"/allardata.db";
            // The map comes back through the out parameter and replaces local_ARData; a null
            // result is swapped for an empty map below.
            HashMap<ARData>.loadFromFile(path,out local_ARData);
            if (local_ARData != null) {
                // Entries with a non-empty uid are handed to Util.mainar.initARData. Every uid,
                // empty or not, is recorded in Util.loadedMap.
                local_ARData.loop(delegate(int i,string uid,ARData ardata) {
                    Util.logText("装载本地数据allardata for uid:" + uid);
                    if(!string.IsNullOrEmpty(uid)){
                        Util.mainar.initARData(uid, ardata, null, true);
                    }
                    Util.loadedMap.put(uid, uid);
                });
            } else {
                local_ARData = new HashMap<ARData>();
            }
        }

        // 保存本地ARData
        public static void saveLocalARdata(){
            Util.logText("saveLocalARdata local_ARData:"+local_ARData);
            string path = getLocalConfigPath()+"/allardata.db";
            local_ARData.saveToFile (path);
        }
        #endregion

        #region userread 读取与存储

        // 从文件读取 userread
        public static void loadLocalUserRead(){
            string path = getLocalConfigPath()+"/userread.db";
            HashMap<List<string>>.loadFromFile(path,out local_userRead);
            if (local_userRead == null) {
                local_userRead = new HashMap<List<string>>();
            }
        }

        // 如果是没登陆状态，直接加载本地缓存。
        public static void loadLocalUserReadARDataWithNoLogin(){
            // Only the "-1" list is used here; if it is missing or empty, Util.getARDataByList is
            // not called.
            List<string> list = local_userRead.get("-1");
            if (list != null && list.Count > 0) {
                Util.logText ("-1 read ruid Count:" + list.Count);
                Util.getARDataByList (list);
            }
        }

        // 没登陆的情况下， 使用"-1"记录下读取到的ruid
        public static void saveUserReadToLocalWithNoLogin(string ruid){
            // The delegate supplies an empty list when "-1" has none yet. The Contains check below
            // stops a ruid from being added twice.
            List<string> list = local_userRead.getOrSetInit ("-1", delegate(string key) {
                return new List<string>();
            });
            if (!list.Contains (ruid)) {
                list.Add (ruid);
                Util.logText("-1 read ruid:"+ruid);
            }
        }


        public static void saveLocalUserRead(){
            Util.logText("saveLocalUserRead local_userRead:"+local_userRead);
            string path = getLocalConfigPath()+"/userread.db";
            local_userRead.saveToFile (path);
        }
        #endregion

        /* 当前机器如果配置了隔离存储可以获得目录 , 获取 本地配置文件目录 */
        public static string getLocalConfigPath(){

            // Every file path in this class is built on this folder, and it is created on demand,
            // so callers can write into it without checking first.
            string localConfigPath = Application.persistentDataPath;
            localConfigPath += "/arconfig";
            if (!Directory.Exists(localConfigPath)) { 
                Directory.CreateDirectory(localConfigPath); 
            }
            return localConfigPath;
        }
            
  
        // 保存 curMcht
        public static void saveCurMcht()
        {
            string path = getLocalConfigPath()+"/curMcht.txt";
            // An empty curMcht is saved as it is, and success or failure is only logged.
            string text = curMcht;
            Util.logText("saveCurMcht:"+text);
            //初始化测试对象
            if (Util.saveToFile(path, text))
            {
                Util.logText("save saveCurMcht done:" + path + ", data:" + text);
            }
            else
            {
                Util.logText("save saveCurMcht fail");
            }
        }

        // 读取 负责将userProfile加载到本地的文件
        public static void loadMask()
        {
            string path = getLocalConfigPath()+"/curMcht.txt";
            string s = string.Empty;
            //从文件当中读取数据
            if(Util.loadFromFile(path, out s)){
                curMcht = s;

                var bse = new { mcht = curMcht };

                // The callback runs later. It needs state 1, then parses the raw text rather than
                // the supplied data, and needs a state of "ok" before it reads data.mask.
                Util.post ("/show/app/scan/getMask", bse, delegate(int state, string text, JsonData data) {
                    if (state==1) {
                        JsonData result = JsonMapper.ToObject(text);
                        if("ok".Equals(Util.PSTR(result,"state"))){
                            string respMask = Util.PSTR(result,"data.mask");
                            if(!string.IsNullOrEmpty(respMask)){
                                // The mask file is fetched, possibly from the cache, and is loaded
                                // only when the fetch reports state 1.
                                Util.getFileByCache(null, 1, respMask, 0, 0, delegate(int index, int state1, string filepath, WWW www, bool useCached, float percent, string oriurl) {
                                    if(state1 == DownloadImage.STATE.SUCCESS){
                                        Util.loadMaskFromFile(filepath);
                                    }
                                },false);
                            }
                        }
                    }
                });

                // This line is logged right after the request is posted, before the server has
                // answered.
                Util.logText("loading curMcht done:" + path+", s:"+s);
            }else{
                Util.logText("loading fail");
            }
        }
        //将userConfig加载到文件里
        public static void saveUserConfig(){
            string path = getLocalConfigPath()+"/config.db";
            //保存字典对象 Dictionary
            string text = JsonMapper.ToJson(new { useruid, sessionid });
            Util.logText("saveUserConfig");
            //初始化测试对象
            if (Util.saveToFile(path, text))
            {
                Util.logText("save UserConfig done:" + path);
            }
            else
            {
                Util.logText("save UserConfig fail");
            }
        }

        //从文件加载userConfig
        public static void loadUserConfig(){
            string path = getLocalConfigPath()+"/config.db";
            string s = string.Empty;
            //从文件当中读取数据
            if(Util.loadFromFile(path, out s)){
                JsonData json = Util.jsonStr2Obj(s);
                //如果useruid或sessionid存在值，则直接使用文件中存储的值
                useruid = Util.PSTR(json,"useruid");
                sessionid = Util.PSTR(json,"sessionid");
                Util.logText("loading UserConfig done:" + path);
            }else{
                Util.logText("loading fail");
            }
        }

        /// <summary> 获取本机IP和MAC地址 </summary>
        public static void refreshIPAndMAC()
        {
            // Any exception is logged and swallowed, and a field set before the failure keeps its
            // new value.
            try
            {
                localIP = GetAddressIP();
                localMAC = GetMacAddress();
            }
            catch (Exception ex)
            {
                Util.logText("" + ex.Message);
            }
        }

        /// <summary> 获取本机MAC地址 可依据PC的NetBIOS在全局环境下取得客户端的MAC地址
        /// 只有在正常连接网络的时，才是正常的，假链接，拔掉网线这样的情况下是获取不到的。
        /// 不过在WLAN 有线下
        /// </summary>
        public static string GetMacAddress()
        {
            string str = "";
            System.Net.NetworkInformation.NetworkInterface[] nics = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
            // Stops at the interface described as "en0", or else at the first one with a non-empty
            // physical address. If no interface has an address, the result is empty.
            foreach(System.Net.NetworkInformation.NetworkInterface n in nics){
                UnityEngine.Debug.Log(n.Description);
                if(n.Description=="en0"){
                    str = n.GetPhysicalAddress().ToString();
                    break;
                }
                str = n.GetPhysicalAddress().ToString();
                if(str != string.Empty){
                    break;
                }
            }
            return str;
        }

        /// <summary> 获取客户端的IP地址 </summary>
        public static string GetAddressIP()
        {
            //获取本地的IP地址
            return "";
        }

    }
}
