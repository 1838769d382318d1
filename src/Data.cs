/*
 * Serializable containers that follow the JSON shape documented on Data: one Video and a list of
 * Img. Each carries a url, a version and a lifetime in hours, and the video also records getBy.
 */
using System.Collections.Generic;

/// <summary>
/// 电影海报数据，格式如下：
/// {
/// "video": {
/// 		"url":"", 
/// 		"version":1, 
/// 		"expireHours":720,
/// 		"getBy":"Post"
/// 	 },
///  "images":[
///  			{"url":""},
///  			{"url":""},
///  		 ]
/// }
/// </summary>
[System.Serializable]
public class Data {
	public Video video;
	/// <summary>
	/// Starts empty rather than null, so code that reads it can loop over it without a check.
	/// </summary>
	public List<Img> images = new List<Img>();
}

///视频
[System.Serializable]
public class Video  {
	public string url;  //视频下载地址，更新时会变
	public string getBy;

	public int version; //版本，视频更新时，更新版本号

	public int expireHours; //有效时长 单位：小时

	public Video(string url, int version, int expireHours, string getBy)
	{
		this.url = url;
		this.version = version;
		this.expireHours = expireHours;
		this.getBy = getBy;
	}
}

///Poster图片，可用作下图的资源的显示
[System.Serializable]
public class Img
{
	public string url;
	
	public int version; //版本，视频更新时，更新版本号
	
	public int expireHours; //有效时长 单位：小时　

	public Img(string url, int version, int expireHours) 
	{
		this.url = url;
		this.version = version;
		this.expireHours = expireHours;
	}
}
