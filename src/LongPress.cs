/*
 * While enabled, registers the closest object with ReRotateScaleMove up its parent chain, itself
 * included, in ObjManager.instance.OBJ. While the left button is held over any collider for more
 * than 0.8 s, it makes the hit collider's ReRotateScaleMove ancestor
 * ObjManager.instance.targetobj.
 */
using System.Collections.Generic;
using UnityEngine;

public class LongPress : MonoBehaviour
{
    private float t;
    private float time;
    private Transform trans;
    void Start()
    {
        trans = gameObject.transform;
        // This upward search has no null check, so the component must sit on or below an object
        // carrying ReRotateScaleMove.
        while (trans.GetComponent<ReRotateScaleMove>() == null)
            trans = trans.parent;
        if (ObjManager.instance.OBJ == null)
            return;
        // The lock serializes access with any other code that locks the same list.
        lock (ObjManager.instance.OBJ)
        {
            ObjManager.instance.OBJ.Add(trans.gameObject);
        }
    }
    void OnDisable()
    {
        if (ObjManager.instance.OBJ == null)
            return;
        lock (ObjManager.instance.OBJ)
        {
            // Removal uses the trans found in Start, so OnDisable unregisters the same object that
            // Start added.
            ObjManager.instance.OBJ.Remove(trans.gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                // Every LongPress instance runs this raycast on the shared mouse input. The timer
                // also keeps counting when the ray moves between colliders, so 0.8 s is measured
                // from the start of the hold, not per object.
                t += Time.deltaTime;
                if (t > 0.8f)
                {
                    // t resets after each selection, so a continued hold selects again every 0.8
                    // s.
                    t = 0;
                    Transform found = hit.collider.transform;
                    // Unlike the search in Start, this walk stops at the root, and targetobj stays
                    // unchanged when no ancestor has ReRotateScaleMove.
                    while (found != null && found.GetComponent<ReRotateScaleMove>() == null)
                        found = found.parent;
                    if (found == null)
                        return;
                    ObjManager.instance.targetobj = found.gameObject;
                }
            }
        }
        else
        {
            // Releasing the button resets the timer. While the ray misses, t is neither advanced
            // nor reset.
            t = 0;
        }
    }
}
