/*
 * Draws the app's immediate-mode GUI overlays: a timed hint box in the lower half of the screen
 * and, when showLogInfo is set, a debug panel with the frame rate, a scrollable log, memory and
 * device text, and action buttons. hint() only stores the text and duration, and OnGUI starts the
 * ShowMessage coroutine on its next pass, which holds isShowing true for that many seconds. While
 * showFPS is on, Update counts frames and turns them into a rate every f_UpdateInterval seconds
 * for OnGUI to print. deviceinfo stays empty until resetDeviceinfo is called.
 */
using UnityEngine;
using System.Collections;
using EasyAR;
namespace CymeRio
{
	
	/// <summary>
	/// render的主要组件，draw类使用。可按需绘制各种OnGUI内容
	/// </summary>
	public class RenderComponent : MonoBehaviour {
		
		// 是否显示相关提示信息
		private bool startShowMessage = false;
		/// <summary>
		/// True only while the ShowMessage coroutine is waiting, which stops a second coroutine
		/// from starting on top of it.
		/// </summary>
		private bool isShowing = false;
		
		// 自定义皮肤
		public GUISkin customSkin;
		// 使用进度条
		public bool showProgress = false;
		// 百分比数据 0-1
		public float progress = 0;
		// 百分比说明
		public string progressHint;
		private string textMessage;
		private float _sec = 2f;
		
		public float f_UpdateInterval = 0.5f;
		private float f_LastInterval;
		private int i_Frames;
		private float f_Fps;
		private bool showFPS = false;
		
		public bool showLogInfo = false;
		
		public string memInfo = "display mem info";
		private string deviceinfo = string.Empty;
		
		private bool hasReport = false;
		private Vector2 scrollPosition = new Vector2(0,0);
		
		System.Collections.IEnumerator ShowMessage()
		{
			isShowing = true;
			yield return new WaitForSeconds(_sec);
			isShowing = false;
		}
		
		public void resetDeviceinfo() {
			deviceinfo = "Model:" + Config.deviceModel + ", OS:" + Config.deviceSystem + ", Config:" + Config.ToString();
		}
		
		/// <summary>
		/// A hint that arrives while another is showing replaces textMessage at once, but the timer
		/// is not restarted, because OnGUI clears the flag without starting a new coroutine.
		/// </summary>
		public void hint(string text,float sec){
			startShowMessage = true;
			_sec = sec;
			textMessage = text;
		}
		
		public void setShowFPSInfo(bool enabled) {
			showFPS = enabled;
		}
		
		void Start() 
		{
			f_LastInterval = Time.realtimeSinceStartup;
			i_Frames = 0;
		}
		
		void Update()
		{
			if(showFPS) {
				++i_Frames;
				// Real time is used, so Time.timeScale does not affect the rate; for example, 30
				// frames over 0.5 s gives 60 FPS.
				if( Time.realtimeSinceStartup > f_LastInterval + f_UpdateInterval )
				{
					f_Fps = i_Frames/(Time.realtimeSinceStartup-f_LastInterval);
					i_Frames = 0;
					f_LastInterval = Time.realtimeSinceStartup;
				}
			}
		}
		
		void OnGUI() {
			if(customSkin) {
				GUI.skin = customSkin;
			}
			
			if(startShowMessage)
			{
				if(!isShowing) { 
					StartCoroutine(ShowMessage());
				}
				startShowMessage = false;
			}
			
			if(isShowing) {
				GUILayout.BeginArea(new Rect(10, Screen.height/2, Screen.width-20, Screen.height/4));
				GUILayout.TextArea(textMessage);
				GUILayout.EndArea ();
			}
			
			if(showProgress) {
			}
			
			if(showLogInfo) {
				GUILayout.BeginArea(new Rect(50, 50, Screen.width-100, Screen.height-100));
				
				if(showFPS) {
					GUILayout.Label ("FPS:" + f_Fps.ToString("f2"));
				}
				
				scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.MaxWidth(Screen.width-100), GUILayout.MaxHeight(Screen.height*3/5));
				GUILayout.Label (Util.logger.ToString());
				GUILayout.EndScrollView();
				
				GUILayout.BeginHorizontal();
				if(GUILayout.Button("清空信息")) {
					// 清空
					Util.logger.Length = 0;
				}
				
				if(GUILayout.Button("内存清理")) {
					Util.ARGCClean();
					System.GC.Collect ();
				}
				
				if(!hasReport && GUILayout.Button("报告错误")) {
					
					// Set before posting so the button vanishes at once and duplicate reports are
					// blocked; the callback re-enables it 10 seconds later whether or not the
					// report succeeded.
					hasReport = true;
					int len = Util.logger.Length;
					// Only the last 1000 characters are sent, so a 2500-character log gives
					// Substring(1500).
					int start = len < 1000 ? 0 : len - 1000;
					
					string logInfo = len < 1000 ? Util.logger.ToString() : Util.logger.ToString().Substring(start);
					
					var data = new {
						meminfo = memInfo,
					 	deviceinfo = deviceinfo,
					 	loginfo = logInfo
					};
					
					var obj = new {data = data};
					Util.post("/show/app/scan/reporterror",obj, (state,text,data2) => {
						if(state == 1) {
							// The reply is parsed only when state is 1, and the success hint needs
							// the JSON state field to be "ok".
							PostResult result = LitJson.JsonMapper.ToObject<PostResult>(text);
							if("ok".Equals(result.state)) {
								Util.hint("报告完成",3);
							}
						}
						
						// 10秒后才能重新报告
						Util.delaySeconds(10, () => {
							hasReport = false;
						});
						
					},false,string.Empty);
			   }
				
				if(GUILayout.Button("保存数据")) {
			   		Util.saveDB();
					Util.hint("保存完毕",3);
			   }
			   
				GUILayout.EndHorizontal();
				
				GUILayout.Label (memInfo);
				GUILayout.Label (deviceinfo);
				
				GUILayout.EndArea ();
			}
		}
	}
}
