/*
 * Routes text decoded by the camera's QR scanner according to its content. OnTextMessage accepts
 * one text per three seconds and skips texts while work it started is counted in taskCount. Scan
 * URLs containing the app token are split into parameters that may load AR data for a uid, add a
 * friend, open a url for an object id or set the server. WIFI strings prompt to connect, and other
 * http links open in a web view. The handler subscribed in Start is removed in OnDestroy.
 */
using System;
using LitJson;
using System.Threading;
using EasyAR;

namespace CymeRio{
	public class CymeRioBarCodeBehaviour : QRCodeScannerBehaviour
	{
		/// <summary>
		/// Counts outstanding posts, an open WIFI dialog and an open web view; any non-zero value
		/// blocks new scans.
		/// </summary>
		private long taskCount = 0;
		
		bool popuped = false;
		bool canReadText = true;
		float intervalSecond = 3;

		/// <summary>
		/// Filled from the last WIFI string and read by OnDialogClose.
		/// </summary>
		string pwd = string.Empty;
		string ssid = string.Empty;
		string type = string.Empty;

		/// <summary>
		/// Base for posts: the showSvrBase parameter only if it equals Config.showSvrBase,
		/// otherwise empty.
		/// </summary>
		string svr = string.Empty;

		/// <summary>
		/// Stored target entry, used by the AR dialog close handler.
		/// </summary>
		private AREntry entry;
		protected void OnDestroy() {
			if (ARBuilder.Instance.ARCameraBehaviours.Length > 0) {
				ARBuilder.Instance.ARCameraBehaviours [0].TextMessage -= OnTextMessage;
			}
		}
		
		void Start ()
		{
			ARBuilder.Instance.ARCameraBehaviours [0].TextMessage += OnTextMessage;
		}

		
		void OnTextMessage (ARCameraBaseBehaviour augmenterBehaviour, string text)
		{
			if(!canReadText){
				return ;
			}
			// The throttle starts before the other checks, so even ignored texts open the 3 second
			// window.
			canReadText = false;
			Util.delaySeconds(intervalSecond,delegate() {
				canReadText = true;
			});

			if (taskCount > 0) {
				return;
			}
			if(UIButtonMgr.isInDialogMode){
				return;
			}
			Util.logText ("QR Code:" + text);

			var token = "/show/app/scan/qr?";
			if(text.ToLower().Contains(token)){
				HashMap<string> hm= null;
				try{
					hm = Util.getURLParams(text);
				}catch(Exception e){
					Util.logText(e.Message);
					return;
				}
				if(hm!=null){

	
					var uid = hm.get("u");

					var pid = hm.get("p");					
					var oid = hm.get("o");
					var sid = hm.get("s");
					var userread = hm.get("f");
					svr = hm.get("showSvrBase");
					if(svr==null || svr != Config.showSvrBase){
						svr = string.Empty;
					}
					hm.put("showSvrBase",svr);

					hm.put("uid",uid);
                    
					if(!string.IsNullOrEmpty(uid)){
						Config.handleReadUid(uid);
						// A uid of at least 9 characters with 800 at positions 6 to 8, such as
						// abcdef800x, takes the AR-target path; other uids go to getARData.
						var tset= uid.Length >= 9 && "800".Equals(uid.Substring(6,3));

						if(tset){
							// A known uid without an object id reactivates its stored target after
							// 3 seconds if tracking has not found it; otherwise its AR data is
							// posted for and initialised.
							if(Util.uidMap.Contains(uid)
							   && string.IsNullOrEmpty(oid) 
							   ){
								entry = Util.uidMap.get(uid);
								if(!entry.imageTargetBehaviour.canImageFound){
									Util.delaySeconds(3,delegate() {
										if(!entry.imageTargetBehaviour.isImageFound){
											Util.logText("QR activeImageTarget:" + uid);
											
											UIButtonMgr.addEventOnceOnARDialogClose(HandlerARDialogCloseButtonClick);
											CymeRioImageTargetBehaviour findout;
											entry.imageTargetBehaviour.OnQRcodeTargetFound(entry.imageTargetBehaviour,text,out findout);
												
										}
									});
								}
								
							}else{
								Util.logText("QR post u:" + uid);
								Interlocked.Increment (ref taskCount);
							
								Util.post(svr + "/show/app/scan/getARData", hm, delegate(int state, string txtResult, JsonData data) {
									Interlocked.Decrement (ref taskCount);
									if (state == 1) {
										Util.hint("成功识别资源",3);
										var rl = JsonMapper.ToObject<PostResult>(txtResult);
										if("ok".Equals(rl.state)){
											Util.mainar.initARData(uid,rl.data.ARData,delegate(int state2) {
											},false);
										}
									}

								}, false, string.Empty);
							}
						}else{
							// This return also ends handling of the f, o and s parameters.
							if(Util.loadedMap.Contains(uid)){
								Util.logText("QR loadedMap Contains uid:" + uid);
								return;
							}
							Util.getARData(uid,hm,null);
							Util.hint("成功识别资源",3);
						}
					}
					
					if(!string.IsNullOrEmpty(userread)){
						// No friend request is sent without a logged-in user or for the user's own
						// code.
						if(string.IsNullOrEmpty(Config.useruid) || Config.useruid == userread){
							Util.hint("登录后才能操作",3);
							return;
						}
						Interlocked.Increment (ref taskCount);
						Util.post(svr + "/show/app/scan/addFriend", new{f=userread,}, delegate(int state, string txtResult, JsonData data) {
							Interlocked.Decrement (ref taskCount);
							if (state == 1) {
								var rl = JsonMapper.ToObject(txtResult);
								if("ok".Equals(Util.PSTR(rl,"state"))){
									Util.hint("添加成功!",3);
								}
							}
					
						}, false, string.Empty);
					}
					
					if(!string.IsNullOrEmpty(oid)){
						Util.logText("QR post o:" + oid);
						Interlocked.Increment (ref taskCount);
						
						Util.post(svr + "/show/app/scan/getoid", hm, delegate(int state, string txtResult, JsonData data) {
							Interlocked.Decrement (ref taskCount);
							if (state == 1) {
								var rl = JsonMapper.ToObject(txtResult);
								if("ok".Equals(Util.PSTR(rl,"state"))){
									if("openurl"==Util.PSTR(rl,"data.action")){
										var url = Util.PSTR(rl,"data.url");
										if(!string.IsNullOrEmpty(url)){
											Util.openUrlInUnity(url, null, null,null, string.Empty, string.Empty,false);
										}
									}
								}
							}
					
						}, false, string.Empty);
					}
					
					if(!string.IsNullOrEmpty(sid)){
						Util.logText("QR post s:" + sid);
						Interlocked.Increment (ref taskCount);
						
						Util.post(svr + "/show/app/scan/getsid", hm, delegate(int state, string txtResult, JsonData data) {
							Interlocked.Decrement (ref taskCount);
							if (state == 1) {
								var rl = JsonMapper.ToObject<PostResult>(txtResult);
								if("ok".Equals(rl.state)){
									// Replaces Util.server only when the response carries one.
									if(rl.data.ARData!=null && rl.data.ARData.server!=null){
										Util.server = rl.data.ARData.server;
									}
								}
							}
							
						}, false, string.Empty);
					}
				}
			}else if(text.StartsWith("WIFI:T:")){
				
				// For example, WIFI:T:WPA;S:home;P:"pw";; gives type WPA, ssid home and pwd pw
				// with the quotes removed.
				var fields = text.Split(new string[]{";"},StringSplitOptions.None);
				
				pwd = string.Empty;
				ssid = string.Empty;
				type = string.Empty;
				
				foreach(var t in fields){
					if(t.StartsWith("P:")){
						pwd =t.Substring(2).Replace("\"",string.Empty);
					}else if(t.StartsWith("S:")){
						ssid =t.Substring(2);
					}else if(t.StartsWith("WIFI:T:")){
						type =t.Substring(7);
					}
				}
				// Counted until the dialog closes with YES or NO.
				Interlocked.Increment (ref taskCount);
				MNDialog.ShowYesNo("连接WIFI", "是否连接到 " + ssid + " ?", OnDialogClose);
			}else if(text.ToLower().StartsWith("http")){
				Util.logText("QR url http :" + text);
				Interlocked.Increment (ref taskCount);
				text = Util.addURLParam(text,"useruid",Config.useruid);

				Util.openUrlInUnity(text,null,null,whenCallBackOnWebView,string.Empty,string.Empty,false);
			}else{
				Util.logText("QR not process :" + text);
			}
		}
		
		public void whenCallBackOnWebView(int state,string url,string errormsg) {					
			// State 3 ends the web view task opened for an http link.
			if (state == 3) {
				Interlocked.Decrement (ref taskCount);
			}
		}

		void OnDialogClose(MNDialogResult result){
			if(result==MNDialogResult.YES){
				Util.connet2WIFI(ssid,pwd,type);
				Interlocked.Decrement (ref taskCount);
			}else if(result == MNDialogResult.NO){
				Interlocked.Decrement (ref taskCount);
			}
		}

		private void HandlerARDialogCloseButtonClick(){
			// One-shot handler that removes itself before releasing the target.
			UIButtonMgr.eventOnARDialogClose -= HandlerARDialogCloseButtonClick;
			if(entry!=null){
				entry.imageTargetBehaviour.OnQRcodeTargetLost(entry.imageTargetBehaviour);
			}
		}
		
	}
}
