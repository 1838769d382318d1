/*
 * One on-screen button switches from QR and image tracking to scene tracking and back. Start stops
 * the scanner and image tracker, adds an ARSceneTrackerBehaviour to slamTracker bound to the first
 * camera device, and puts a cube under slamScene. Stop reverses these steps and destroys the
 * tracker component and the cube.
 */
using UnityEngine;
using EasyAR;

public class SlamActive : MonoBehaviour {
	private ARSceneTrackerBehaviour arSceneBaseBehaviour;

	public GameObject slamScene;
	public GameObject slamTracker;
	public QRCodeScannerBehaviour qrScanner;
	public ImageTrackerBehaviour imgTracker;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void StartSLAM() {
		qrScanner.StopScan ();
		imgTracker.StopTrack ();
		arSceneBaseBehaviour = slamTracker.AddComponent<ARSceneTrackerBehaviour>();
		arSceneBaseBehaviour.Bind (EasyAR.ARBuilder.Instance.CameraDeviceBehaviours [0]);
		arSceneBaseBehaviour.StartTrack ();
		makeSceneOject ();
	}

	void StopSLAM() {
		arSceneBaseBehaviour.StopTrack ();
		CymeRio.Util.ARGCClean ();
		qrScanner.StartScan ();
		imgTracker.StartTrack ();
		Object.DestroyImmediate (arSceneBaseBehaviour);
		delSceneOject ();
	}

	GameObject obj;

	void  makeSceneOject() {
		obj = GameObject.CreatePrimitive (PrimitiveType.Cube);
		obj.transform.parent = slamScene.transform;
		// The cube sits one unit below the slamScene origin.
		obj.transform.localPosition = new Vector3 (0, -1, 0);
		obj.transform.localRotation = Quaternion.identity;
	}

	void delSceneOject() {
		GameObject.DestroyImmediate (obj);
	}

	void OnGUI()
	{
		// Whether the tracker component exists decides the mode: without it the button shows
		// Start, with it Stop.
		if (!arSceneBaseBehaviour)
		{
			if (GUI.Button(new Rect(Screen.width / 2 - 80, Screen.height - 85, 160, 80), "Start"))
				StartSLAM();
		}
		else
		{
			if (GUI.Button(new Rect(Screen.width / 2 - 80, Screen.height - 85, 160, 80), "Stop"))
				StopSLAM();
		}
	}
}
