/*
 * Describes the serializable data the app loads: a list of AR entries, each pairing a recognition
 * image with resource lists grouped by kind, plus one Server record. Res and RImage carry version,
 * expiry and size, and Res derives a Hash128 from its data and version. Server probes its local
 * and hosted base URLs by posting to /server/isGood and caches each answer in private flags, so
 * later calls reuse the first result unless forced.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CymeRio {

    /// <summary>
    /// 真正数据数据
    /// </summary>
    [System.Serializable]
    public class ARData {
        public List<AR> ar;
        public Server server;
    }

    /// <summary>
    /// One media resource entry, used with the same shape in every list of A.
    /// </summary>
    [System.Serializable]
    public class Res {
        public string type;
        public string data;
        public string getBy;
        public string name;
        public string action;
        /// <summary>
        /// 资源过期时间  小时
        /// </summary>
        public int expireHours;
        /// <summary>
        /// 资源版本
        /// </summary>
        public int version;
        /// <summary>
        /// 文件大小
        /// </summary>
        public int sizeByte;
        /// <summary>
        /// 可用的平台
        /// <para> a Android</para>
        /// i  ios
        /// p  pc/mac/...
        /// </summary>
        public string platform;
        /// <summary>
        /// 资源的参数
        /// </summary>
        public string param;
        /// <summary>
        /// 用于热更新判断
        /// </summary>
        public Hash128 getHashVersion {
            get {
                // Joins data and version before hashing, so changing either one changes the hash;
                // for example, data "ab" with version 3 hashes the string "ab3".
                return Hash128.Compute(data + version);
            }
        }
    }

    [System.Serializable]
    public class RImage {
        public string url;
        /// <summary>
        /// 资源过期时间  小时
        /// </summary>
        public int expireHours;
        /// <summary>
        /// 资源版本
        /// </summary>
        public int version;
        /// <summary>
        /// 文件大小
        /// </summary>
        public int sizeByte;
        /// <summary>
        /// 识别图的编码
        /// </summary>
        public string code;
        /// <summary>
        /// 识别图的名称
        /// </summary>
        public string name;
        /// <summary>
        /// 识别图
        /// </summary>
        public string type;

        /// <summary>
        /// 经度
        /// </summary>
        public string lng;
        /// <summary>
        /// 纬度
        /// </summary>
        public string lat;

        /// <summary>
        /// 唯一标识
        /// </summary>
        public string uid;
    }

    /// <summary>
    /// 服务器信息
    /// </summary>
    [System.Serializable]
    public class Server {
        /// <summary>
        /// 服务器上当前版本的唯一标识
        /// </summary>
        public string uid;
        public string name;
        public string localWifiSSID;
        public string localWifiPWD;
        public string localGateWayMac;
        public string localBaseURL;
        public string hostedWifiSSID;
        public string hostedWifiPWD;
        public string hostedGateWayMac;
        public string hostedBaseURL;

        /// <summary>
        /// Neither flag is public, so every new Server instance starts untested and not ok for both
        /// endpoints.
        /// </summary>
        bool localtested, localok,
            hostedtested, hostedok;

        public bool localIsGood(bool force = false) {
            // With no local URL set, this returns false at once and posts nothing.
            if (string.IsNullOrEmpty(localBaseURL)) {
                return false;
            }
            // A post is sent only on the first call or when force is true; otherwise the cached
            // flag is returned unchanged.
            if (force || !localtested) {
                Util.post(localBaseURL + "/server/isGood", null, (state, txtResult, data) => {
                    if (state == 1) {
                        localok = "1".Equals(txtResult);
                    }
                    // This is set even when state is not 1, so a failed request is not retried
                    // unless force is passed, and localok keeps its previous value.
                    localtested = true;
                }, false, string.Empty);
            }
            // Returns whatever localok holds at this moment. It stays false until a callback with
            // state 1 has received exactly the text "1".
            return localok;
        }

        /// <summary>
        /// Same check as localIsGood, but against hostedBaseURL with its own pair of cached flags.
        /// </summary>
        public bool hostedIsGood(bool force = false) {
            if (string.IsNullOrEmpty(hostedBaseURL)) {
                return false;
            }
            if (force || !hostedtested) {
                Util.post(hostedBaseURL + "/server/isGood", null, (state, txtResult, data) => {
                    if (state == 1) {
                        hostedok = "1".Equals(txtResult);
                    }
                    hostedtested = true;
                }, false, string.Empty);
            }
            return hostedok;
        }
    }

    /// <summary>
    /// Groups one marker's resources by kind, with one list of Res per kind.
    /// </summary>
    [System.Serializable]
    public class A {
        public List<Res> image;
        public List<Res> audio;
        public List<Res> video;
        public List<Res> web;
        public List<Res> url;
        public List<Res> tel;
        public List<Res> map;
        public List<Res> text;
        public List<Res> ardata;
        public List<Res> assetbundle;
        public List<Res> unity3d;
    }

    /// <summary>
    /// Pairs one recognition image with the resources shown for it.
    /// </summary>
    [System.Serializable]
    public class AR {
        public RImage rimage;
        public A a;
    }

}
