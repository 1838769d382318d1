/*
 * Shows a list of image items on a recognised target's mesh and pages through them by swipe, nav
 * buttons or a repeating timer. When the target is found, imageFoundAction chooses between a
 * notrack hand-off, automatic full screen, autoplay, or only showing the icon. loadImage takes a
 * texture from the texture cache or a download, and afterLoadTexture fits the mesh scale to the
 * image's aspect ratio. Full screen either opens a URL or waits for the counted music download and
 * then passes image paths and the music path to an HTML template. isInFullScreen blocks a second
 * view and is cleared when the web view reports state 3.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Threading;
using LitJson;
using Lean;

namespace CymeRio
{
	public class AImageResBehaviour : AResBehaviour
	{
		/// <summary>
		/// Layer filter for the tap raycast in OnFingerTap.
		/// </summary>
		public LayerMask LayerMask = -5;
		private string title=string.Empty;

		/// <summary>
		/// Set by the first OnImageTargetFound and kept after that; imageFoundAction, loadImage and
		/// afterLoadTexture dereference it, so they need a found target first.
		/// </summary>
		private CymeRioImageTargetBehaviour imageTargetBehaviour;
		/// <summary>
		/// Sibling audio resource, fetched once and marked with setIsAssiter(true); its current
		/// item is downloaded as template music, and it is paused when full screen opens.
		/// </summary>
		private AAudioResBehaviour aaudio;
		/// <summary>
		/// Sibling unity3d resource; while it is present, OnImageTargetLost does not open full
		/// screen.
		/// </summary>
		private AUnity3dResBehaviour aunity3d;
		/// <summary>
		/// Pending downloads counted with Interlocked; openbook polls it until it reaches zero.
		/// </summary>
		private long taskCount = 0;

		/// <summary>
		/// Keys of pending downloads, used only for logging while openbook waits.
		/// </summary>
		HashMap<string> task;
		/// <summary>
		/// One entry per item, in item order: the local cached path if the file cache has it,
		/// otherwise the remote url.
		/// </summary>
		private string[] imagesurl;
		private string musicurl = string.Empty;

		public bool isInFullScreen = false;


		public override void OnImageTargetFound (CymeRioImageTargetBehaviour behaviour)
		{
			if (imageTargetBehaviour == null) {
				imageTargetBehaviour = behaviour;
			}

			// While a full-screen view is open, a re-found target triggers no further action and
			// no vibration.
			if (isInFullScreen) {
				return;
			}
		
			imageFoundAction();

			if(!UIButtonMgr.isInDialogMode){
				Handheld.Vibrate();
			}
			
		}

		public void imageFoundAction(){
			// With notrack, the target is reset, passed to OnQRcodeTargetFound with empty text and
			// then treated as lost here; a behaviour returned from that call gets ScaleMove when
			// scalemove is set.
			var notrack = Util.PBOOL(getCurrentItem().param, "notrack");
			if (notrack) {
				imageTargetBehaviour.isImageFound=false;
				imageTargetBehaviour.isInFinding=false;
				CymeRioImageTargetBehaviour findons;
				imageTargetBehaviour.OnQRcodeTargetFound(imageTargetBehaviour,string.Empty,out findons);
				OnImageTargetLost(imageTargetBehaviour);
				if(findons!=null){
					var scalemove = Util.PBOOL(getCurrentItem().param, "scalemove");
					if(scalemove){
						findons.gameObject.AddComponent<ScaleMove>();
					}
				}
				return;
			}

			
			ParticleUtil.createPraticle (rimage.uid, gameObject,getCurrentItem().param);
			
			// The mesh stays hidden until afterLoadTexture has a texture and has sized it.
			gameObject.GetComponent<MeshRenderer> ().enabled = false;
			
			if (aaudio == null && imageTargetBehaviour.hasARes ("audio")) {
				aaudio = imageTargetBehaviour.getARes<AAudioResBehaviour> ("audio").setIsAssiter (true);
			}
			if (aunity3d == null && imageTargetBehaviour.hasARes ("unity3d")) {
				aunity3d = imageTargetBehaviour.getARes<AUnity3dResBehaviour> ("unity3d");
			}
			
			var item = getCurrentItem();
			var autofullscreen = Util.PBOOL (item.param, "autofullscreen");

			// autofullscreen takes priority over autoplay; with neither set, only the icon is
			// shown and doAction runs from the dialog button.
			if (autofullscreen) {
				fullscreenButtonClick ();
			} else if ("autoplay".Equals (getCurrentItem ().action)) {
				doAction ();
			} else {
				iconSprite.show ();
			}

		}
		public override void OnImageTargetLost (CymeRioImageTargetBehaviour behaviour)
		{
			// Removes the nav handlers that loadImage adds, so buttons no longer act on a lost
			// target.
			UIButtonMgr.eventOnNextButtonClick -= nextButtonClick;
			UIButtonMgr.eventOnPreButtonClick -= preButtonClick;
			UIButtonMgr.eventOnFullscreenButtonClick -= fullscreenButtonClick;
			
			UIButtonMgr.instance.setImageNavActive(false);
			if (!UIButtonMgr.isInDialogMode && !Config.isFastView && !Config.exiting && !isInFullScreen 
			    && aunity3d ==null
			    ) {
				fullscreenButtonClick();
			}
		}
		
		public override void OnDialogButtonClick (CymeRioImageTargetBehaviour behaviour)
		{
			doAction();
		}
		
		public override void doAction ()
		{
			loadImage ();

			// CancelInvoke first, so repeated calls keep a single timer; autoNext then runs every
			// 3 seconds after a 3 second delay.
			CancelInvoke("autoNext");
			InvokeRepeating("autoNext", 3, 3);
		}

		public void autoNext(){
			Debug.Log("auto next");
			// Steps by -1, the same as nextButtonClick.
			changeItem(-1);
			loadImage ();
		}
		
		void OnEnable()
		{
			// Subscribed in OnEnable and removed in OnDisable, so a disabled object gets no touch
			// events.
			LeanTouch.OnFingerTap += OnFingerTap;
			LeanTouch.OnFingerDrag += OnFingerDrag;
		}
		
		void OnDisable()
		{
			LeanTouch.OnFingerTap -= OnFingerTap;
			LeanTouch.OnFingerDrag -= OnFingerDrag;
		}


		public void OnFingerDrag(LeanFinger finger)
		{
			if (finger != null 
			    && !isLoadingResItem
			    ) {
				// Only drags whose screen x delta exceeds 35 in either direction change the item,
				// and never during a load; a delta of 40 calls changeItem(40), while a delta of
				// -20 is ignored.
				if(finger.DeltaScreenPosition.x>35.0 ||finger.DeltaScreenPosition.x< -35.0){
					changeItem(finger.DeltaScreenPosition.x);
					loadImage();
				}
			}
		}
		
		public void OnFingerTap(LeanFinger finger)
		{
			if (finger != null && !finger.IsOverGui)
			{
				var ray = finger.GetRay();
				var hit = new RaycastHit();
				if (Physics.Raycast(ray, out hit, float.PositiveInfinity, LayerMask))
				{
					// The raycast returns the nearest collider on the mask, so the tap counts only
					// if that nearest hit is this object.
					if (hit.collider.gameObject == gameObject)
					{
						Debug.Log ("hit " + name);

						var par = Util.jsonStr2Obj(getParam());
						var clickaction = Util.PSTR(par, "clickaction");

						if("openwithtemplate"==clickaction){
							openWithTemplate(par);
						}else if("openurl"==clickaction){
							openurl (par);
						}
					}
				}
			}
		}

		private void openWithTemplate(JsonData par){
			// Resets per-call state; imagesurl gets one slot per item.
			taskCount = 0;
			title = string.Empty;
			musicurl = string.Empty;
			imagesurl = new string[items.Count];

			task = new HashMap<string>();
			
			if (aaudio != null) {
				var item = aaudio.getCurrentItem();
				// Only the audio download is counted, so openbook waits for the music path but not
				// for image downloads.
				Interlocked.Increment(ref taskCount);
				task.put(item.data,item.data);

				Util.getFileByCache (null, 0, item.data, item.version, item.expireHours, delegate(int index, int state, string filepath, WWW www,bool useCached,float percent,string oriurl) {
					// LOADING callbacks are progress only; any other state ends the task, and
					// musicurl is set only on SUCCESS and stays empty otherwise.
					if (state == DownloadImage.STATE.LOADING) {
						return;
					}
					Interlocked.Decrement (ref taskCount);
					task.remove(oriurl);

					if (state == DownloadImage.STATE.SUCCESS) {
						musicurl = filepath; 
	
					}
	
				}, false);
			}
			
			Util.beginLoading ();
			for (int i = 0; i < items.Count; i++) {
				var item = items [i];
			
				if (Util.fileCacheExist(item.data,item.version,item.expireHours)){

					imagesurl[i] = Util.getLocalCachedFilePath(item.data,item.version);

				}else{
					// The remote url is stored while a cache download starts; its callback ignores
					// the result.
					imagesurl[i] = item.data;
					Util.getFileByCache(null, i,item.data,item.version,item.expireHours, delegate(int index, int state, string filepath, WWW www,bool useCached,float percent,string oriurl) {
						if (state == DownloadImage.STATE.LOADING) {
							return;
						}
					}, false);
				}
				
			}
			
			Util.CommonStartCoroutine(openbook(par));

		}
		
		IEnumerator openbook(JsonData par){
			
			// Polls every half second, logging pending keys, until the counted downloads finish.
			while(Interlocked.Read(ref taskCount) >0)
			{
				var ct = Interlocked.Read(ref taskCount);
				Util.logText("taskCount:"+ct);
				task.loop(delegate(int i, string key, string value) {
					Util.logText ("task:" +key);
				});
				yield return new WaitForSeconds(0.5f);
			}
			
			Util.endLoading();
			
			var dataurl = Util.PSTR (par, "templatedata.url");
			var htmlurl = dataurl;
			var method = "setData";
			var title = Util.PSTR(par,"title");
			var titlecolor = Util.PSTR(par,"titlecolor");
			// The template receives JSON with url (the music path or empty) and imgarr (the image
			// paths or urls), delivered through the page's setData method.
			var paras = JsonMapper.ToJson(new{url=musicurl,imgarr = imagesurl});
			Util.logText("paras:" + paras);
			if(string.IsNullOrEmpty(title)){
				title = rimage.name;
			}
			// Checked after the wait because another view may have opened in the meantime.
			if(isInFullScreen){
				yield break;
			}

			isInFullScreen  = true;
			// The page url is templatedata.url plus an rid parameter holding the target's resource
			// uid.
			htmlurl = Util.addURLParam(htmlurl,"rid",imageTargetBehaviour.rimage.uid);
			
			Util.openUrlInUnity(htmlurl, title, titlecolor, delegate(int state,string url,string errormsg) {
				// State 3 from the web view clears the flag so full screen can open again.
				if (state == 3) {
					isInFullScreen = false;
				}
			}, method, paras,false);

		}

		private void nextButtonClick(){
			// Manual paging stops the auto-advance timer.
			CancelInvoke ("autoNext");
			changeItem(-1);
			loadImage ();
		}
	
		private void preButtonClick(){
			CancelInvoke ("autoNext");
			changeItem(1);
			loadImage ();
		}

	
		private void openurl(JsonData par){
			var url = Util.PSTR(par,"openurldata.url");
			var title = Util.PSTR(par,"title");
			var titlecolor = Util.PSTR(par,"titlecolor");

			// Title fallback order: the title parameter, then the current item's name, then the
			// resource name.
			if(string.IsNullOrEmpty(title)){
				title = getCurrentItem().name;
			}
			if(string.IsNullOrEmpty(title)){
				title = rimage.name;
			}
			if(isInFullScreen){
				return;
			}	
			
			isInFullScreen  = true;
			if(!string.IsNullOrEmpty(url)){
				url = Util.addURLParam(url,"rid",imageTargetBehaviour.rimage.uid);
				Util.openUrlInUnity(url, title, titlecolor, delegate(int state,string url2,string errormsg) {
					if (state == 3) {
						isInFullScreen = false;
					}
				}, string.Empty, string.Empty,false);
			}
		}
	 
		private void fullscreenButtonClick(){
			// Stops auto paging and pauses the music before full screen opens.
			CancelInvoke ("autoNext");

			if (aaudio != null) {
				aaudio.musicPause();
			}
			var par = Util.jsonStr2Obj(getParam());
			var fullscreenaction = Util.PSTR(par, "fullscreenaction");

			// fullscreenaction selects the view; an empty value falls back to defaultparam, and
			// any other value does nothing.
			if("openwithtemplate"==fullscreenaction){
				openWithTemplate(par);
			}else if("openurl"==fullscreenaction){
				openurl (par);
			}else if(string.IsNullOrEmpty(fullscreenaction)){//兼容老版
				par = Util.jsonStr2Obj(defaultparam);				
				openWithTemplate(par);
			}
		}

		void refreshImageNav(){
			// The buttons are disabled at the ends: with 3 items, index 0 gives pre off and text
			// 1/3, and index 2 gives next off and text 3/3.
			UIButtonMgr.instance.setPreButtonEnabled(itemIndex!=0);
			UIButtonMgr.instance.setNextButtonEnabled(itemIndex!=items.Count-1);
			UIButtonMgr.instance.setPageText( (itemIndex+1)  +"/" + items.Count);
		}

		void loadImage(){
			// A load already in progress only shows the progress panel; the new request is
			// dropped, not queued.
			if (isLoadingResItem) {
				setPercentActive(true);
				return;
			}
			isLoadingResItem = true;
			// Nav buttons are hooked and shown only for multi-item sets while the target is
			// tracked.
			if(items.Count > 1 && imageTargetBehaviour.isImageFound){
				UIButtonMgr.addEventOnceOnNextButtonClick(nextButtonClick);
				UIButtonMgr.addEventOnceOnPreButtonClick(preButtonClick);
				UIButtonMgr.addEventOnceOnFullscreenButtonClick(fullscreenButtonClick);
				
				UIButtonMgr.instance.setImageNavActive(true);
				refreshImageNav();
			}
			
			var img = getCurrentItem ();
			
			// A cached texture is applied at once, skipping the download and the progress UI.
			if (Util.textureMgr.hasTexture(img.data,img.version)) {
				var t =  Util.textureMgr.getTexture(img.data,img.version);
				gameObject.GetComponent<MeshRenderer> ().material.mainTexture = t;
				isLoadingResItem = false;
				afterLoadTexture (img.name,t);
				return;
			}
			
			setPercentText(0,string.Empty);
			// The progress panel is shown after a one second delay.
			Util.delaySeconds(1,delegate() {
				setPercentActive(true);
			});
			Util.getFileByCache(null,0,img.data,img.version,img.expireHours, delegate(int index, int state, string filepath, WWW www, bool useCached, float percent,string oriurl) {
				if (state == DownloadImage.STATE.LOADING) {
					setPercentText(percent,string.Empty);
					if(percent >= 1.0f){
						setPercentText(percent,string.Empty);
						setPercentActive(false);
					}
					return;
				}

				// On success wwwload reads the file; isLoadingResItem clears here, before that
				// coroutine applies the texture, and on failure the previous texture stays.
				if (state == DownloadImage.STATE.SUCCESS) {
					StartCoroutine (wwwload (img.name, filepath,img.data,img.version));
				}
				isLoadingResItem = false;
				setPercentText(1,string.Empty);
				setPercentActive(false);

			}, false);
		}
		 
		IEnumerator wwwload(string name,string filepath,string url,int version)
		{
			var render = gameObject.GetComponent<MeshRenderer>();
			// A renderer with no materials gets an Unlit/Transparent material before the texture
			// is assigned.
			if(render.materials.Length == 0)
			{
				var shader = Shader.Find("Unlit/Transparent");
				var material = new Material(shader);
				render.material = material;
			}
			
			WWW w = Util.getWWW(filepath);
			yield return w;

			render.material.mainTexture = w.texture;
			// Caches the texture under url and version, so later loadImage calls for this item
			// take the fast path.
			Util.textureMgr.addTexture(url,version,render.material.mainTexture);
			afterLoadTexture (name,w.texture);

			w.Dispose();
			w = null;
			
			Util.ARGCClean();
			
			yield break;
		}

		void afterLoadTexture(string name,Texture tst){
		 
			var s = transform.localScale;
			s.y = 1f;
			
			var scale = .0f;
			
			// A target with zero height takes the texture's pixel size and a unit scale.
			if (imageTargetBehaviour.Size.y == 0) {
				imageTargetBehaviour.Size = new Vector2(tst.width, tst.height);
				imageTargetBehaviour.transform.localScale = new Vector3 (1f,1f,1f);
			}

			scale = imageTargetBehaviour.Size.x / imageTargetBehaviour.Size.y;
			var horizontalImg = scale <= 1;
			
			var tst_scale = 1f * tst.width / tst.height;
			var horizontalTst = tst_scale <= 1;
			
			// Fits the image inside the target box while keeping its aspect ratio, using negative
			// values. With Size (200,100) and a 400x200 image (ratio 2), tempZ is -100, so s is
			// (-200, 1, -100). With a square image, tempZ is -200, which is below -100, so s.z is
			// -100 and s.x is -100.
			var tempS = -imageTargetBehaviour.Size.x;
			var tempZ = 1f * tempS / tst_scale;
			if (tempZ < -imageTargetBehaviour.Size.y) {
				s.z = -imageTargetBehaviour.Size.y;
				s.x = s.z * tst_scale;
				
			} else {
				s.x = tempS;
				s.z = tempZ;
			}
			
			// Divides by the parent's x scale; a parent scale equal to Size.x gives a factor of 1.
			var parentS = 1f * imageTargetBehaviour.Size.x / imageTargetBehaviour.transform.localScale.x;
			s.x = s.x * parentS;
			s.z = s.z * parentS;
			
			transform.localScale = s;
			gameObject.name = name;
			
			iconSprite.hide();
			gameObject.GetComponent<MeshRenderer>().enabled = true;
		}
		
		/// <summary>
		/// Mirrors horizontally pixel by pixel with GetPixel, so orig must be a readable texture.
		/// </summary>
		private Texture2D FlipTexture(Texture2D orig) {
			// Create a new blank texture for the flipped image
			Texture2D clone = new Texture2D(orig.width, orig.height);
			int iWidth = orig.width;
			int iHeight = orig.height;
			
			// Loop through the source texture by each column of pixels
			for (int x = 0; x < iWidth; x++) {
				// Loop through the source texture for each column, flipping it horizontally
				for (int y = 0; y < iHeight; y++) {
					// Set the color of the cloned texture at the mirrored column and the same y index to the color of the source texture at the current column and y index
					clone.SetPixel(iWidth - x-1, y, orig.GetPixel(x, y));
					
				}
			}
			
			clone.Apply();
			
			return clone;

		}

		/// <summary>
		/// Used when fullscreenaction is empty: it opens the template book/1/index.html with no
		/// title.
		/// </summary>
		static string defaultparam ="{\"autofullscreen\":false,\"fullscreenaction\":\"openwithtemplate\",\"title\":\"\",\"templatedata\":{\"url\":\"book/1/index.html\"},\"openurldata\":{\"url\":\"\",\"withframe\":false}}";
	}
}
