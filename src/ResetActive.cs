/*
 * Switches every listed object off and then back on, so each one restarts from its enabled state.
 * The last enabled instance is exposed through a static field for other scripts.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResetActive : MonoBehaviour {

    public static ResetActive instance;

    [Header("需要重置动画的3D物体")]
    public List<GameObject> ActiveObj;

    public bool ResetGame = false;

    // Use this for initialization
    public void OnEnable () {
        instance = this;
	}

	public void OnClickResetGame()
    {
        // Deactivating first means OnActive also re-enables objects that were already active, so
        // both their OnDisable and OnEnable run.
        ResetGame = true;
        OffActive();
        OnActive();   
    }

    public void OnActive()
    {
        for (int i= 0;i<ActiveObj.Count;i++)
        {
            if (ActiveObj[i] != null)
            {
                ActiveObj[i].SetActive(true);            
            }
        }
    }
    public void OffActive()
    {
        for (int i = 0; i < ActiveObj.Count; i++)
        {
            if (ActiveObj[i] != null)
            {
                ActiveObj[i].SetActive(false);
            }
        }
       


    }
}
