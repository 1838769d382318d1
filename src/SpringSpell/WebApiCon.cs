/*
 * Sends the saved handwriting image to an online handwriting recognition service, stores the
 * recognized text in BackWord, then hands control to SpringGame.WaitforBack. Headers builds the
 * signed request from a base64 parameter header, a Unix timestamp and an MD5 checksum over the
 * key, timestamp and parameter. The request and response are handled synchronously within the
 * call, so Open returns only after the result has been processed.
 */
using UnityEngine;
using System;
using System.Net;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using UnityEngine.UI;

namespace SpringSpell
{
    public class WebApiCon : MonoBehaviour
    {
        public static WebApiCon instance;
        public string BackWord;
        //ip+端口+地址
        public string baseURL = @"http://webapi.xfyun.cn/v1/service/v1/ocr/handwriting";
        // Use this for initialization
        void Start()
        {
            instance = this;
        }

        public void Open()
        {
            Headers();
        }
        ///MD5加密
        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="s">传入字符串</param>
        /// <returns></returns>
        public string Md5(string s)
        {
            MD5 hashmd5 = new MD5CryptoServiceProvider();
            byte[] md5byte = Encoding.UTF8.GetBytes(s);
            // Each of the 16 hash bytes becomes two lowercase hex digits, and PadLeft keeps values
            // below 16 at two characters (10 gives 0a), so the result is always 32 characters.
            md5byte = hashmd5.ComputeHash(md5byte);
            hashmd5.Clear();
            string md5str = string.Empty;
            for (int i = 0; i < md5byte.Length; i++)
            {
                md5str = md5str + Convert.ToString(md5byte[i], 16).PadLeft(2, '0');
            }
            md5str = md5str.PadLeft(32, '0');
            return md5str;
        }

        public void Headers()
        {
            string APPID = "YOUR_APP_ID";
            string APIKEY = "YOUR_API_KEY";
            string IMAGEPATH = Application.persistentDataPath + "/Hanzi/Zi.png";
            //header param_type 参数字典转为json字符串
            string param_type = "{\"language\":\"cn|en\"}";
            Encoding aseii = Encoding.ASCII;
            byte[] b = aseii.GetBytes(param_type);
            string X_Param = Convert.ToBase64String(b);
            //计算时间戳
            DateTime jan1970 = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            TimeSpan ts = DateTime.UtcNow - jan1970;
            // Whole seconds since 1970 UTC, rounded by Convert.ToInt64.
            string X_CurTime = Convert.ToInt64(ts.TotalSeconds).ToString();
            //MD5加密
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // Order matters for the checksum: key, then timestamp, then the base64 parameter
            // exactly as sent in X-Param.
            string tmpStr = APIKEY + X_CurTime + X_Param;
            //X_CheckSum md5值，包含serverkey,时间戳，文本编码后的值
            string X_CheckSum = Md5(tmpStr);

            //读取二进制文件得到二进制数组
            byte[] file = File.ReadAllBytes(IMAGEPATH);
            //转换为字符串
            string file_str = Convert.ToBase64String(file);
            //拼接器编码后的二进制数据
            string test = "image=" + Uri.EscapeDataString(file_str);

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(baseURL);
            // 封装请求头信息
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.Headers["X-Appid"] = APPID;
            request.Headers["X-CurTime"] = X_CurTime;
            request.Headers["X-Param"] = X_Param;
            request.Headers["X-CheckSum"] = X_CheckSum;
            // The body is only ASCII, being the prefix plus base64, so its UTF-8 byte count
            // matches what the gb2312 writer sends.
            request.ContentLength = Encoding.UTF8.GetByteCount(test); // 获取要发送的数据的长度
            Stream newStream = request.GetRequestStream();
            StreamWriter writer = new StreamWriter(newStream, Encoding.GetEncoding("gb2312"));
            writer.Write(test);
            writer.Close();
            string content = string.Empty;

            HttpWebResponse response = request.GetResponse() as HttpWebResponse;
            // 转换输入流的编码格式
            Stream responseStr = response.GetResponseStream();
            using (StreamReader sr = new StreamReader(responseStr, Encoding.GetEncoding("UTF-8")))
            {
                content = sr.ReadToEnd();
            }
            responseStr.Close();
            JsonData de = JsonMapper.ToObject(content);
            BackWord = string.Empty;
            // A non-success description is stored as the result, so WaitforBack shows it in place
            // of a recognized character.
            if (de["desc"].ToString() != "success")
            {
                BackWord = de["desc"].ToString();
            }

            if (de["data"] != null && de["data"].IsObject && de["data"].Keys.Contains("block"))
            {
                string de3 = de["data"]["block"].ToJson();
                // The block JSON is cut at each '['. The text after the third bracket, up to the
                // next ']', is parsed as one object and its content field becomes BackWord. With
                // three or fewer pieces, BackWord keeps the description or stays empty.
                string[] temp = de3.Split(new char[] { '[' });
                if (temp.Length > 3)
                {
                    string[] temp2 = temp[3].Split(new char[] { ']' });
                    string de4 = temp2[0];
                    JsonData de5 = JsonMapper.ToObject(de4);
                    BackWord = de5["content"].ToString();
                }


            }

            // Called whether or not recognition succeeded.
            SpringGame.instance.WaitforBack();
        }




    }

}
