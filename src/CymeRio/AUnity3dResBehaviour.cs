/*
 * Loads a downloadable scene for the target and, once the scene is entered, hands it the target's
 * image and video resources as JSON. When the target is found it caches the sibling audio, image
 * and video resources, then either runs at once (for a pending Config.doaction of unity3d, or an
 * autoplay item) or shows its icon. _doAction downloads the scene bundle through the file cache
 * unless its path is already in Util.sceneAssetBundle, then enters the scene. Progress shows
 * either on the shared progress panel or on this icon's percent label, and isLoadingResItem stays
 * set until the download fails or entering the scene finishes.
 */
using System;
namespace CymeRio
{
	using UnityEngine;

	public class AUnity3dResBehaviour : AResBehaviour
	{
		CymeRioImageTargetBehaviour imageBH;
		AAudioResBehaviour aaudio;
		AImageResBehaviour aimage;
		AVideoResBehaviour avideo;

		public override void OnImageTargetFound(CymeRioImageTargetBehaviour behaviour) {
			imageBH = behaviour;

			if (aaudio == null && imageBH.hasARes ("audio")) {
				// setIsAssiter is chained and its result stored, so it has to return the audio
				// component.
				aaudio = imageBH.getARes<AAudioResBehaviour> ("audio").setIsAssiter(true);
			}
			if (aimage == null && imageBH.hasARes ("image")) {
				aimage = imageBH.getARes<AImageResBehaviour> ("image");
			}
			if (avideo == null && imageBH.hasARes ("video")) {
				avideo = imageBH.getARes<AVideoResBehaviour> ("video");
			}
			// Config.doaction is cleared after use, so the request runs only for the first unity3d
			// target found after it was set.
			if (!string.IsNullOrEmpty (Config.doaction) && Config.doaction == "unity3d") {
				this.doAction ();
				Config.doaction = string.Empty;
			} else if ("autoplay".Equals (getCurrentItem().action)) {
				this.doAction ();
			} else {
				iconSprite.show ();
			}
		}

		private bool existAssetBundle() {
			if (imageBH != null) {
				return imageBH.GetComponentInChildren<AAssetBundleResBehaviour> () != null;
			}
			return false;
		}

		public override void OnImageTargetLost(CymeRioImageTargetBehaviour behaviour) {
		}

		public override void OnQRcodeTargetFound (CymeRioImageTargetBehaviour behaviour, string codeText)
		{
			if (behaviour.isImageFound) {
				return;
			}
			imageBH = behaviour;
		}

		public void onARDialogClose () {
			UIButtonMgr.eventOnARDialogClose -= onARDialogClose;
		}

		#region IARes implementation

		/// <summary>
		/// Lets a caller supply the MonoBehaviour passed to Util.enterScene and choose the icon's
		/// own label over the shared progress panel; doAction passes null and uses the shared
		/// panel.
		/// </summary>
		public void doActionByAssBundle(MonoBehaviour runner, bool useCommonProgress) {
			_doAction (runner, useCommonProgress);//so use MonoBehaviour by runner to adapt.
		}

		public override void doAction ()
		{
			_doAction (null, true);
		}

		private void _doAction (MonoBehaviour runner, bool useCommonProgress)
		{
			// A second request during a load only shows the progress again instead of starting
			// another load.
			if (isLoadingResItem) {
				setPercentActive (true);
				return;
			}
			if (aaudio != null) {
				aaudio.musicPause ();
			}

			// Looked up again in case they were not cached when the target was found.
			if (aimage == null && imageBH.hasARes ("image")) {
				aimage = imageBH.getARes<AImageResBehaviour> ("image");
			}
			if (avideo == null && imageBH.hasARes ("video")) {
				avideo = imageBH.getARes<AVideoResBehaviour> ("video");
			}

			// param stays null when there are neither images nor video, and then no setData is
			// sent. Only the video at avideo.videoIndex is included, not the whole list.
			string param = null;
			Data data = new Data ();
			if (aimage != null) {
				for(int i = 0; i < aimage.items.Count ; i++) {
					Res r = aimage.items [i];
					data.images.Add (new Img (r.data, r.version, r.expireHours));
				}
			}
			if (avideo != null) {
				Res r = avideo.video [avideo.videoIndex];
				data.video = new Video (r.data, r.version, r.expireHours, r.getBy);
			}
			if (aimage != null || avideo != null) {
				param = JsonUtility.ToJson (data);
			}

			isLoadingResItem = true;

			Res res = getCurrentItem ();
			if (useCommonProgress) {
				UIButtonMgr.instance.setCommonProgressActive (true);
			} else {
				setPercentText (0);
				setPercentActive (true);
			}
			// Util.sceneAssetBundle maps a scene name to its downloaded file path; a hit skips the
			// download.
			if (!Util.sceneAssetBundle.ContainsKey (res.name)) {

				Util.getFileByCache(null, 0, res.data, res.version, res.expireHours, (int index, int state, string filepath, WWW www, bool useCached, float percent, string oriurl) => {
					// State 5 is download progress; the label closes once percent reaches 1 or is
					// reported as 0.
					if (state == DownloadImage.STATE.LOADING) {
						setPercentText (percent, "缓存");
						if (percent >= 1 || percent == 0) {
							setPercentText (percent);
							setPercentActive (false);
						}
					} else if (state == DownloadImage.STATE.SUCCESS) {
						// State 1 is a finished download: the path is recorded for later runs,
						// then the scene is entered.
						if (!Util.sceneAssetBundle.ContainsKey (res.name)) {
								AssetBundle bundle = www.assetBundle;
							Util.sceneAssetBundle.Add (res.name, filepath);
						}
							if (useCommonProgress) {
								UIButtonMgr.instance.setCommonProgressActive (true);
							} else {
								setPercentText (0);
								setPercentActive (true);
							}
							Util.enterScene (runner, res.name, filepath, (int state1, float percent1) => {
								if (state1 == 5) {
									if (useCommonProgress) {
										string t = "加载" + (int)(percent1 * 100) + "%";
										UIButtonMgr.instance.setCommonProgressText (t);
										if (percent1 >= 1 || percent1 == 0) { 
											UIButtonMgr.instance.setCommonProgressText ();
											UIButtonMgr.instance.setCommonProgressActive (false);
										}
									} else {
										setPercentText (percent1, "加载");
										if (percent1 >= 1 || percent1 == 0) {
											setPercentText (percent1);
											setPercentActive (false);
										}
									}
								} else {
									// Any enterScene state other than 5 ends the load; only state
									// 1 with param set passes the JSON to the scene's Media
									// component through SendMessage setData.
									isLoadingResItem = false;
									setPercentText (1f);
									setPercentActive (false);
									if (state1 == 1 && param != null) {
										Media module = Util.findInActiveScene<Media> ();
										if (module != null) {
											module.SendMessage ("setData", param);
										}
									}
								}
							});
					} else if (state == DownloadImage.STATE.FAIL) {
						isLoadingResItem = false;
					}
				}, useCommonProgress);
			} else {
				// On a cache hit only entering the scene remains, with the same progress handling
				// as above.
				if (useCommonProgress) {
					UIButtonMgr.instance.setCommonProgressActive (true);
				} else {
					setPercentActive(true);
				}
				Util.enterScene (runner, res.name, Util.sceneAssetBundle[res.name], (int state1, float percent1) => {
					if (state1 == 5) {
						if (useCommonProgress) {
							string t = "加载" + (int)(percent1 * 100) + "%";
							UIButtonMgr.instance.setCommonProgressText (t);
							if (percent1 >= 1 || percent1 == 0) { 
								UIButtonMgr.instance.setCommonProgressText ();
								UIButtonMgr.instance.setCommonProgressActive (false);
							}
						} else {
							setPercentText (percent1, "加载");
							if (percent1 >= 1 || percent1 == 0) {
								setPercentText (percent1);
								setPercentActive (false);
							}
						}
					} else {
						isLoadingResItem = false;
						setPercentActive (false);
						if (state1 == 1 && param != null) {
							Media module = Util.findInActiveScene<Media> ();
							if (module != null) {
								module.SendMessage ("setData", param);
							}
						}
					}
				});
			}
		}

		#endregion
	}
}
