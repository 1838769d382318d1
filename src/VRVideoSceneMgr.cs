/*
 * Opens a 360° video in the AVPro MediaPlayer from the Res passed to setData, using a valid local
 * cache file when there is one and otherwise streaming the URL. Open failures are caught and
 * logged, not thrown.
 */
using UnityEngine;
using System;
using CymeRio;
using RenderHeads.Media.AVProVideo;

public class VRVideoSceneMgr : MonoBehaviour
{
	public MediaPlayer player;
	
	void Start ()
	{
	}
	
	void setData (System.Object o)
	{
		
		Res res = o as Res;
		if (res == null) {
			return;
		}
		
		// 播放路径video
		if (player != null) {
			
			string url = res.data;
			
			// 为了兼容老版的ZScanner，做了这个判断
			if(url.ToLower().IndexOf("video-10036604") > -1) {
				url += ".f30.mp4";
			}
			
			if (Util.fileCacheExist (url, res.version, res.expireHours)) {
				//本地
				string filepath = Util.getLocalCachedFilePath (url, res.version);
				
				Util.logText ("VR load:file:///" + filepath);
				try {
					player.OpenVideoFromFile (MediaPlayer.FileLocation.AbsolutePathOrURL, "file:///" + filepath, true);
				} catch(Exception e) {
					Util.logText ("VR load error:" + e);
				}
			} else {
				//网络
				Util.logText ("VR load:" + url);
					
				try {
					player.OpenVideoFromFile (MediaPlayer.FileLocation.AbsolutePathOrURL, url, true);
				} catch(Exception e) {
					Util.logText ("VR load error:" + e);
				}
					
				// 如果是缓存方式，那么在下载完毕之后更换播放地址，做到日后本地播放流量节省
				// 目前VR的模式是播放器自动下载缓存
				if (res.getBy == "cachefile") {
					// For "cachefile" mode, the same URL is fetched into the cache after 10
					// seconds so a later call can take the local branch; the completion callback
					// does nothing.
					Util.delaySeconds (10, () => {
						Util.getFileByCache (this, 0, url, res.version, res.expireHours, (index, state, filepath, www, useCached, percent, oriurl) => {
							// 由于缓存的地址就是流媒体所使用的地址，且当次视频已经播放完毕，因此此处不需要再次更换
						}, false);
					});
				}
			}
		}
	}
}
