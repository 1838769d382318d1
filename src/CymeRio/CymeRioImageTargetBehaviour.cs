/*
 * Extends the EasyAR image target so that finding or losing a printed image shows or hides its
 * attached content, sends the target's uid to the host app and raises found and lost events to the
 * resource components under it. Tracker callbacks wired in Awake go through setTargetFound and
 * setTargetLost, which share isImageFound and isInFinding; in fast mode they debounce with short
 * delays. A QR code result instead clones this target under the main AR center and opens a dialog.
 * While hasZhuni is true, LateUpdate replaces the tracked rotation and local height with a moving
 * average over queue q.
 */
using System;
using System.Collections.Generic;
using EasyAR;
using LitJson;
using UnityEngine;

namespace CymeRio
{
	public class CymeRioImageTargetBehaviour : ImageTargetBehaviour
	{
		protected override void Awake ()
		{
			base.Awake ();
			TargetFound += OnTargetFound;
			TargetLost += OnTargetLost;
			TargetLoad += OnTargetLoad;
			TargetUnload += OnTargetUnload;
		}

		protected override void Start() {
			base.Start ();
			// Clones made for QR codes set hideSelfOnStart to false, so their Start leaves them
			// visible.
			if (hideSelfOnStart) {
				HideObjects (gameObject.transform);
				gameObject.SetActive (false);
			}
		}

		void HideObjects(Transform trans) {
			int n = trans.childCount;
			for (int i = 0; i < n; ++i) {
				HideObjects (trans.GetChild (i));
			}
			if (this.transform != trans) {
				gameObject.SetActive (false);
			}
		}

		void ShowObjects(Transform trans) {
			int n = trans.childCount;
			for (int i = 0; i < n; ++i) {
				ShowObjects (trans.GetChild (i));
			}
			if (this.transform != trans) {
				gameObject.SetActive (true);
			}
		}

		public RImage rimage;
		public bool isImageFound;
		public bool canImageFound;
		public bool isInFinding;
		public bool isQRCodeFound;
		/// <summary>
		/// stable reacts to tracker events at once; fast waits 0.5 s before showing and 0.2 s
		/// before hiding, and drops the change if the state flipped back in the meantime.
		/// </summary>
		public FoundMode foundmode = FoundMode.stable;
		public bool hideSelfOnStart = true;
		public Vector4 cur;
		/// <summary>
		/// Window length for the pose average in enqueAndGetAvg; a larger value smooths more but
		/// follows motion more slowly.
		/// </summary>
		public int dampingAvgCount = 25;
		public Queue<Vector4> q = new Queue<Vector4>();
		public Vector4 prev = new Vector4 ();
		public Vector4 avg = new Vector4 ();

		#region OnImageTargetFound

		public delegate void OnImageTargetFound(CymeRioImageTargetBehaviour imageTarget);

		public event OnImageTargetFound eventOnImageTargetFound;

		/// <summary>
		/// Util.isBindEvent is checked first so a handler that is already bound is not added a
		/// second time.
		/// </summary>
		public void addEventOnceOnImageTargetFound(OnImageTargetFound eventHandler) {
			if (!Util.isBindEvent (eventOnImageTargetFound, eventHandler)) {
				eventOnImageTargetFound += eventHandler;
			}
		}

		#endregion

		#region OnImageTargetLost

		public delegate void OnImageTargetLost(CymeRioImageTargetBehaviour imageTarget);

		public event OnImageTargetLost eventOnImageTargetLost;

		#endregion

		#region OnQRcodeTargetFound

		public delegate void OnQRcodeFound(CymeRioImageTargetBehaviour imageTarget, string codeText);

		public event OnQRcodeFound eventOnQRcodeFound;

		public void addEventOnceOnImageTargetLost(OnImageTargetLost eventHandler) {
			if (!Util.isBindEvent (eventOnImageTargetLost, eventHandler)) {
				eventOnImageTargetLost += eventHandler;
			}
		}

		public void addEventOnceOnQRcodeFound(OnQRcodeFound eventHandler) {
			if (!Util.isBindEvent (eventOnQRcodeFound, eventHandler)) {
				eventOnQRcodeFound += eventHandler;
			}
		}

		#endregion

		#region callback

		void OnTargetFound (TargetAbstractBehaviour behaviour)
		{
			canImageFound = true;
			Util.logText ("AR Found:" + gameObject.name);
			// While a dialog is open, only the target the dialog belongs to is handled: it closes
			// the dialog and carries on, and any other target is ignored, though canImageFound has
			// already been set.
			if (UIButtonMgr.isInDialogMode) {
				if (UIButtonMgr.curImageTarget4Dialog == behaviour) {
					UIButtonMgr.fireARDialogClose (true);
				} else {
					return;
				}
			}

			setTargetFound (behaviour, foundmode);
		}
		public void setTargetFound(TargetAbstractBehaviour behaviour, FoundMode mode) {

			isImageFound = true;
			if (mode == FoundMode.stable) {
				isInFinding = true;
				_targetFound (behaviour);
			} else { //FoundMode fast 快速，稳定。
				if (!isInFinding) {
					// Example: found at t=0 and lost at t=0.3 leaves isImageFound false when this
					// runs at t=0.5, so a brief glimpse never shows content.
					Util.delaySeconds (0.5f, () => {
						if (isImageFound) {
							isInFinding = true;
							_targetFound (behaviour);
						}
					});
				}
			}
		}

		/// <summary>
		/// Gate for LateUpdate smoothing; _targetFound clears it for one second, and QR clones keep
		/// it false.
		/// </summary>
		public bool hasZhuni = true;
		void _targetFound (TargetAbstractBehaviour behaviour) {
			// The cast throws unless behaviour is an CymeRioImageTargetBehaviour, and rimage must
			// be set.
			Config.handleReadUid (((CymeRioImageTargetBehaviour)behaviour).rimage.uid);
			if (hasZhuni) {
				hasZhuni = false;
				//在设置为不能自动生成狙击项 hasZhuni 的1秒钟后，重置为可自动生成。作用在寻找更多图片。以保证相应一致
				Util.delaySeconds (1, () => {
					hasZhuni = true;
				});
			}

			this.gameObject.SetActive (true);
			ShowObjects (this.transform);
			// Clearing q restarts the average from the new pose, so samples from the previous
			// sighting don't pull the content toward an old orientation.
			q.Clear ();
			Util.hideScanLine ();

			// Send failures are swallowed so the found event below still fires.
			try {
				UnityMessage m = new UnityMessage ();
				m.action = "targetFound";
				var targetFoundEventData = new {
					uid = rimage.uid
				};
				m.data = JsonMapper.ToJson (targetFoundEventData);
				DeviceConnector.unitySendData2Device (m);
			} catch (Exception) {
			}

			eventOnImageTargetFound (this);
		}

		void OnTargetLost (TargetAbstractBehaviour behaviour)
		{
			Util.logText ("AR Lost:" + gameObject.name);
			setTargetLost (behaviour, foundmode);
		}

		public void setTargetLost(TargetAbstractBehaviour behaviour, FoundMode mode) {
			isImageFound = false;
			if (mode == FoundMode.stable) {
				isInFinding = false;
				_targetLost (behaviour);
			} else { 
				if (isInFinding) {
					// A loss shorter than 0.2 s is absorbed: if the target is found again first,
					// isImageFound is true here and the content stays shown.
					Util.delaySeconds (0.2f, () => {
						if (!isImageFound) {
							isInFinding = false;
							_targetLost (behaviour);
						}
					});
				}
			}
		}

		void _targetLost(TargetAbstractBehaviour behaviour) {
			// Listeners run while the hierarchy is still active; deactivation follows.
			eventOnImageTargetLost (this);

			HideObjects (gameObject.transform);
			gameObject.SetActive (false);
		}

		public void OnQRcodeTargetFound (CymeRioImageTargetBehaviour behaviour, string codeText, out CymeRioImageTargetBehaviour outclone)
		{
			if (isImageFound || isInFinding || isQRCodeFound || UIButtonMgr.isInDialogMode) { //如果前一个显示对话框还未关闭，就不显示后一个对话框
				outclone = null;
				return;
			}
			// Stays set until OnQRcodeTargetLost, which blocks further clones.
			isQRCodeFound = true;

			// The clone is parented under Util.mainar.center rather than under the tracker. Each
			// IARes in it is paired with the IconSpriteBehaviour on its parent and subscribed to
			// the clone's events.
			GameObject clone = GameObject.Instantiate (behaviour.gameObject, Util.mainar.center);
			CymeRioImageTargetBehaviour bh = clone.GetComponent<CymeRioImageTargetBehaviour>();
			clone.SetActive (true);

			IARes[] iares = clone.GetComponentsInChildren<IARes> ();
			foreach (IARes ares in iares) {
				IconSpriteBehaviour iconSprite = ares.getSelf ().transform.parent.GetComponent<IconSpriteBehaviour> ();
				ares.setIconSprite (iconSprite);
				iconSprite.setIAResAction (ares);
				bh.addEventOnceOnImageTargetFound (ares.OnImageTargetFound);
				bh.addEventOnceOnImageTargetLost (ares.OnImageTargetLost);
				bh.addEventOnceOnQRcodeFound(ares.OnQRcodeTargetFound);
			}
			// hasZhuni false keeps LateUpdate from smoothing the clone, and hideSelfOnStart false
			// stops its Start from deactivating it.
			bh.hasZhuni = false;
			bh.hideSelfOnStart = false;
			outclone = bh;
			// Whatever state the dialog reports, the clone is reactivated one second later.
			UIButtonMgr.showARDialog (behaviour, bh, (int state) => {
				Util.delaySeconds (1, () => {
					clone.SetActive (true);
				});

			});
		}

		public void OnQRcodeTargetLost (CymeRioImageTargetBehaviour behaviour)
		{
			isQRCodeFound = false;
		}

		#endregion

		#region ImageTarget


		void OnTargetLoad (ImageTargetBaseBehaviour behaviour, ImageTrackerBaseBehaviour tracker, bool status)
		{
			Debug.Log ("Load target (" + status + "): " + Target.Id + " (" + Target.Name + ")"
			+ "  -> " + tracker);
		}

		void OnTargetUnload (ImageTargetBaseBehaviour behaviour, ImageTrackerBaseBehaviour tracker, bool status)
		{
			Debug.Log ("Unload target (" + status + "): " + Target.Id + " (" + Target.Name + ")"
			+ "  -> " + tracker);
		}

		#endregion


		#region Ares util method

		/// <summary>
		/// Looks only for a direct child with that name.
		/// </summary>
		public bool hasARes(string typename) {
			Transform trans = this.transform.Find (typename);
			return trans != null ? true : false;
		}

		/// <summary>
		/// typename is not used: this returns the first T on this object or its active children, or
		/// null when there is none.
		/// </summary>
		public T getARes<T>(string typename) {
			return this.gameObject.GetComponentInChildren<T> ();
		}
		#endregion

		/// <summary>
		/// Maps each Euler angle from Unity's 0..360 range to -180..180 so that averaging works
		/// across zero: 359 and 1 would average to 180, but as -1 and 1 they average to 0.
		/// </summary>
		private void makeCorrectAngel(ref Vector3 v) {
			v.x = v.x > 180 ? v.x - 360 : v.x;
			v.y = v.y > 180 ? v.y - 360 : v.y;
			v.z = v.z > 180 ? v.z - 360 : v.z;
		}

		/// <summary>
		/// The new sample is counted before the queue is trimmed, so once the queue is full each
		/// average covers dampingAvgCount + 1 samples (26 with the default of 25); before that it
		/// covers however many samples have arrived.
		/// </summary>
		private void enqueAndGetAvg(Vector4 cur, out Vector4 v) {
			v.x = 0;
			v.y = 0;
			v.z = 0;
			v.w = 0;
			q.Enqueue (cur);
			foreach (Vector4 c in q) {
				v.x += c.x;
				v.y += c.y;
				v.z += c.z;
				v.w += c.w;
			}
			v.x = v.x / q.Count;
			v.y = v.y / q.Count;
			v.z = v.z / q.Count;
			v.w = v.w / q.Count;
			while (q.Count > dampingAvgCount) {
				q.Dequeue ();
			}
		}

		/// <summary>
		/// Reads the current local rotation and y position, writes their smoothed values back and
		/// keeps the result in prev; x and z position pass through unchanged.
		/// </summary>
		void LateUpdate () {
			if (!hasZhuni) {
				return;
			}
			Vector3 euler = transform.localEulerAngles;

			makeCorrectAngel(ref euler);
			float yOffset = this.transform.localPosition.y;
			cur = new Vector4 (euler.x, euler.y, euler.z, yOffset);
			
			enqueAndGetAvg(cur, out avg);
			Vector4 newcur;
			if (q.Count == 0) {
				newcur = cur;
			} else {
				newcur = avg;
			}
			if (newcur.x > 100 || newcur.y > 1000 || newcur.z > 1000) {
				Debug.Log ("error newcure");
			}

			transform.localEulerAngles = new Vector3 (newcur.x, newcur.y, newcur.z);
			Vector3 pos = transform.localPosition;
			transform.localPosition = new Vector3 (pos.x, newcur.w, pos.z);

			prev = newcur;
		}
	}
}
