/*
 * Fills a set of scene renderers with pictures and drives a video player from a JSON description,
 * keeping both at their source aspect ratio. setData parses the JSON and reuses textures already
 * held by CymeRio.Util.textureMgr. Otherwise it goes through getFileByCache, which reads a fresh
 * local copy or downloads the url, saves it and reports progress, success or failure to a
 * callback. The picture is then reloaded from disk by wwwload and applied by setPicTexture. The
 * video opens from the cache when fileCacheExist finds a fresh file, or from its url otherwise,
 * and OnMediaPlayerEvent rescales tv once the first frame reveals its size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.Audio;
using RenderHeads.Media.AVProVideo;

public class Media : MonoBehaviour {
    /// <summary>
    /// Only materials whose name is this value plus the " (Instance)" suffix of per-renderer
    /// material copies receive a picture.
    /// </summary>
    public string picMaterialName = "picmaterial";
    public Renderer[] pics;

    /// <summary>
    /// Scaled in OnMediaPlayerEvent: its y scale is kept and x derived from the video's size.
    /// </summary>
    public Transform tv;//video同级的 材质随video渲染result
    public RenderHeads.Media.AVProVideo.MediaPlayer player;

    public float prefabPicWidthHeightRate = 1;
    /// <summary>
    /// Divided out when turning a width/height ratio into a scale, so with y fixed, x equals the
    /// source ratio over this value.
    /// </summary>
    public float prefabVideoWidthHeightRate = 1.4705882f;//图片和video相对于y平面 此比值设置的相同时 可以严格对齐

    void Start()
    {

    }

    /// <summary>
    /// Handles only FirstFrameReady, when the player first knows the video size; other events are
    /// ignored.
    /// </summary>
    public void OnMediaPlayerEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
    {
        switch (et)
        {
            case MediaPlayerEvent.EventType.FirstFrameReady:
                {
                    IMediaInfo med = player.Info;

                    int width = med.GetVideoWidth();
                    int height = med.GetVideoHeight();
                    Vector3 vecScale = tv.localScale;
                    float y = vecScale.y;
                    // For example, 1920x1080 with y 1 and the default rate gives x = 1920 / (1080
                    // * 1.4705882) ≈ 1.209.
                    float x = y * width / (height * prefabVideoWidthHeightRate * 1f);
                    tv.localScale = new Vector3(x, y, vecScale.z);
                    break;
                }

        }


    }

    /// <summary>
    /// DoLoad calls this with state 5 while loading, where percent is the progress and reaches 1 at
    /// completion. It then calls with 1 on success or 2 on failure; filepath is the cache path and
    /// oriurl the requested url.
    /// </summary>
    public delegate void CallBackGetFileCache(int index, int state, string filepath, WWW www, bool useCached, float percent = 0, string oriurl = "");

    /// <summary>
    /// Holds the result of getLocalCachePath, so the folder is checked and created only once per
    /// run.
    /// </summary>
    private static string _localCacheTempPath = null;

    /// <summary>
    /// Picture i goes to renderer i, and renderers without a matching image are hidden.
    /// </summary>
    private void setData(string datastr)
    {
        Data data = JsonUtility.FromJson<Data>(datastr);

        // This is -1 when images is null, which makes every index exceed it and hides every
        // renderer.
        int maxshortimgid = data.images == null ? -1 : data.images.Count - 1;
        for (int i = 0; i < pics.Length; i++)
        {
            if (i > maxshortimgid)
            {
                pics[i].gameObject.SetActive(false);
                continue;
            }

            Img myimg = data.images[i];
            // A texture already registered for this url and version is applied at once, without
            // touching the disk or network.
            if (CymeRio.Util.textureMgr.hasTexture(myimg.url, myimg.version))
            {
                Texture txt = CymeRio.Util.textureMgr.getTexture(myimg.url, myimg.version);
                setPicTexture(i, myimg.url, myimg.version, txt);
            }
            else
            {
                // The lambda captures this iteration's myimg and gets the renderer index back, so
                // completions arriving in any order land on the right renderer.
                Media.getFileByCache(this, i, myimg.url, myimg.version, myimg.expireHours, (int index, int state, string filepath, WWW www, bool useCached, float percent, string oriurl) =>
                {
                    // Progress reports are ignored, and a failure (state 2) leaves the renderer's
                    // material unchanged.
                    if (state == CymeRio.DownloadImage.STATE.LOADING)
                    {
                        //loading中...
                        return;
                    }
                    if (state == CymeRio.DownloadImage.STATE.SUCCESS)
                    {//成功
                        // Reloads the cached file from disk in a coroutine on this component.
                        StartCoroutine(wwwload(index, filepath, myimg.url, myimg.version));
                    }
                }
       );

            }


        }

        if (data.video == null)
        {
            return;
        }
        if (player != null)
        {
            Video video = data.video;
            // A url containing this marker gets the suffix before any cache lookup, so both the
            // cache key and the opened url include it.
            if (video.url.ToLower().IndexOf("video-10036604") > -1)
            {
                video.url += ".f30.mp4";
            }
            // Only a cached copy no older than expireHours is opened locally; an expired or
            // missing one is streamed from its url.
            if (fileCacheExist(video.url, video.version, video.expireHours))
            {
                string filepath = getLocalCachedFilePath(video.url, video.version);
                CymeRio.Util.logText("sence load video:file:///" + filepath);
                try
                {
                    player.OpenVideoFromFile(RenderHeads.Media.AVProVideo.MediaPlayer.FileLocation.AbsolutePathOrURL, "file:///" + filepath, true);
                }
                catch (Exception e)
                {
                    CymeRio.Util.logText("sence load video error:" + e);
                }

            }
            else
            {
                CymeRio.Util.logText("sence load video:file:///" + video.url);
                try
                {
                    player.OpenVideoFromFile(RenderHeads.Media.AVProVideo.MediaPlayer.FileLocation.AbsolutePathOrURL, video.url, true);
                }
                catch (Exception e)
                {
                    CymeRio.Util.logText("sence load video error:" + e);
                }
                // With getBy "cachefile", CymeRio.Util.getFileByCache is asked for the same url and
                // version after a 10-second delay, with a callback that does nothing.
                if (video.getBy == "cachefile")
                {
                    CymeRio.Util.delaySeconds(10f, () =>
                    {
                        CymeRio.Util.getFileByCache(this, 0, video.url, video.version, video.expireHours, (int index, int state, string filepath, WWW www, bool useCached, float percent, string oriurl) =>
                        {
                        }
                        );
                    });

                }
                

            }
        }

        // Runs only when data.video is set, and runs before the picture loads finish, since those
        // continue in coroutines.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Reads the cached file through getWWW and waits for it, then applies its texture and disposes
    /// the WWW before CymeRio.Util.ARGCClean.
    /// </summary>
    private IEnumerator wwwload(int index, string filepath, string url, int version)
    {
        WWW w = getWWW(filepath);
        yield return w;
        setPicTexture(index, url, version, w.texture);
        w.Dispose();
        CymeRio.Util.ARGCClean();
    }
    /// <summary>
    /// Scales the renderer to the texture's aspect ratio and assigns the texture to each matching
    /// material. It also registers the texture with textureMgr under its url and version for reuse.
    /// </summary>
    void setPicTexture(int index, string url, int version, Texture txt)
    {

        Renderer rend = pics[index];
        Material[] ms = rend.materials;

        for (int k = 0; k < ms.Length; k++)
        {
            // rend.materials returns per-renderer copies whose names end in " (Instance)", so the
            // comparison adds that suffix.
            if (ms[k].name == picMaterialName + " (Instance)")
            {
                Vector3 vecScale = rend.transform.localScale;
                // Landscape or square textures keep x and derive y; portrait ones keep y and
                // derive x. For example, 800x600 with x 1 and rate 1 gives y 0.75.
                if (txt.width >= txt.height)
                {
                    float x = vecScale.x;
                    float y = x * txt.height * prefabPicWidthHeightRate / (txt.width * 1f);
                    rend.transform.localScale = new Vector3(x, y, vecScale.z);
                }
                else
                {

                    float y = vecScale.y;
                    float x = y * txt.width / (txt.height * prefabPicWidthHeightRate * 1f);
                    rend.transform.localScale = new Vector3(x, y, vecScale.z);
                }

                ms[k].mainTexture = txt;
                CymeRio.Util.textureMgr.addTexture(url, version, ms[k].mainTexture);
            }
        }
    }

    //缓存机制：

    /// <summary>
    /// 缓存文件是否存在
    /// </summary>
    public static bool fileCacheExist(string url, int version, int expireHours)
    {
        // True only when the file exists and was last written no more than expireHours ago.
        string filePath = getLocalCachedFilePath(url, version);
        if (File.Exists(filePath) && !CheckFileOutOfDate(filePath, expireHours))
        {
            return true;
        }
        return false;

    }
    /// <summary>
    /// 使用WWW载入保存在本地的文件
    /// </summary>
    public static WWW getWWW(string filepath)
    {
        // Returns null for a null or empty path.
        if (string.IsNullOrEmpty(filepath))
        {
            return null;
        }
        else
        {
            // Web urls pass through unchanged after a log, because this method is meant for local
            // files.
            if (filepath.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                Debug.Log("本方法不支持读取网络资源，数据未下载即会返回:" + filepath);
            }
            else
            {
                if (!filepath.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    filepath = "file:///" + filepath;
                }
            }
            return new WWW(filepath);
        }
    }
    /// <summary>
    /// 得到本地缓存文件夹路径值
    /// </summary>
    public static string getLocalCachePath()
    {
        if (_localCacheTempPath != null)
        {
            return _localCacheTempPath;
        }
        string cachepath = Application.persistentDataPath;
        cachepath += "/artemp";
        if (!Directory.Exists(cachepath))
        {
            Directory.CreateDirectory(cachepath);
        }
        _localCacheTempPath = cachepath;
        return cachepath;
    }
    /// <summary>
    /// 得到本地文件缓存路径
    /// </summary>
    public static string getLocalCachedFilePath(string url, int version)
    {
        // Hashing url plus version gives each version its own file, so versions 2 and 3 of one url
        // map to different names; the url's own file name follows the dash.
        return getLocalCachePath() + "/" + CymeRio.Util.GetHashCode(url + version) + "-" + Path.GetFileName(url);
    }

    private static bool CheckFileOutOfDate(string filePath, long expireHours)
    {

        DateTime dt = File.GetLastWriteTimeUtc(filePath);
        DateTime currentTime = DateTime.UtcNow;
        // The file is stale only when strictly more hours than expireHours have passed since its
        // last write. For example, with expireHours 24, 25.5 is stale and 23.9 is not; expireHours
        // 0 makes nearly any file stale.
        double hours = currentTime.Subtract(dt).TotalHours;//accuracy to hour
        if (hours > expireHours)
            return true;

        return false;
    }
    /// <summary>
    /// 使用缓存技术，根据www.url获取状态,保存到文件
    /// </summary>
    /// <param name="version">版本号</param>
    /// <param name="expireHours">过期时间(小时)</param>
    public static void getFileByCache(MonoBehaviour runner, int index, string url, int version, int expireHours, CallBackGetFileCache cb, bool useCommonProgress = false)
    {
        // runner hosts the DoLoad coroutine, so it must be an active component for the callback to
        // fire.
        string filePath = getLocalCachedFilePath(url, version);
        bool web = false;

        WWW www;
        bool useCached = false;
        // A cached file is used only when it exists and is not stale; otherwise the url is
        // fetched, and web marks the result for saving.
        useCached = (File.Exists(filePath) && !CheckFileOutOfDate(filePath, expireHours));

        if (useCached)
        {
            string cachedURL = "file:///" + filePath;
            Debug.Log("TRYING FROM CACHE " + url + "  file " + cachedURL);
            www = new WWW(cachedURL);
            runner.StartCoroutine(DoLoad(index, www, filePath, web, useCached, useCommonProgress, cb, url));
        }
        else
        {
            web = true;
            www = new WWW(url);
            runner.StartCoroutine(DoLoad(index, www, filePath, web, useCached, useCommonProgress, cb, url));
        }
    }

    /// <summary>
    /// Reports progress each frame, then success or failure. Web downloads are written to filePath,
    /// which is what fills the cache.
    /// </summary>
    private static IEnumerator DoLoad(int index, WWW www, string filePath, bool web, bool useCached, bool useCommonProgress, Media.CallBackGetFileCache cb, string oriurl)
    {

        while (!www.isDone)
        {
            if (cb != null)
            {
                // Progress is reported only once it is above zero, so a download that has not
                // started produces no callbacks.
                if (www.progress > 0)
                {
                    cb(index, CymeRio.DownloadImage.STATE.LOADING, filePath, www, useCached, www.progress, oriurl);
                }
            }
            yield return 0;
        }

        // A final progress report at 1 comes before the result callback, on success and on error
        // alike.
        if (cb != null)
            cb(index, CymeRio.DownloadImage.STATE.LOADING, filePath, www, useCached, 1, oriurl);

        yield return www;

        if (www.error == null)
        {
            if (web)
            {
                Debug.Log("SAVING DOWNLOAD  " + www.url + " to " + filePath);
                // Overwrites any stale copy at the same path, which resets its last write time and
                // therefore its expiry.
                File.WriteAllBytes(filePath, www.bytes);
                Debug.Log("SAVING DONE  " + www.url + " to " + filePath);
            }
            else
            {
                Debug.Log("SUCCESS CACHE LOAD OF " + www.url);
            }

            if (cb != null)
                cb(index, CymeRio.DownloadImage.STATE.SUCCESS, filePath, www, useCached, 1, oriurl);
        }
        else
        {
            // A cached file that fails to load is deleted, so the next call downloads it again; a
            // failed download leaves any old file in place.
            if (!web)
                File.Delete(filePath);
            Debug.Log("WWW ERROR " + www.error);
            if (cb != null)
                cb(index, CymeRio.DownloadImage.STATE.FAIL, filePath, www, useCached, 1, oriurl);
        }
        www.Dispose();
    }

}
