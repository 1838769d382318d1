/*
 * Keeps one static reference to the manager and decides each frame which model in OBJ may rotate:
 * a lone model always can, otherwise only targetobj. When a target exists and line is assigned,
 * line is kept at the target's position, shown while the left mouse button is held and hidden on
 * release.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjManager : MonoBehaviour
{
    public GameObject targetobj ;
    public static ObjManager instance;
    public List<GameObject> OBJ= new List<GameObject>() ;
    public GameObject line;

    void Awake()
    {
        if (instance != null)
        {
            Destroy(instance);
            instance = null;
        }
        if (instance == null)
            instance = this;
    }

    void Update()
    {
        if (OBJ.Count == 1)
        {
            OBJ[0].GetComponentInChildren<ReRotateScaleMove>().Canrot = true;
        }
        else
        {
            for (int i = 0; i < OBJ.Count; i++)
            {
                if (OBJ[i] != targetobj)
                {
                    OBJ[i].GetComponentInChildren<ReRotateScaleMove>().Canrot = false;
                }
            }
            if (targetobj != null)
            {
                targetobj.GetComponentInChildren<ReRotateScaleMove>().Canrot = true;
                if (line == null)
                    return;
                // Detaching line from any parent means the world position assigned next is not
                // shifted by a parent's movement.
                line.transform.parent = null;
                line.transform.position = targetobj.transform.position;
                if(Input.GetMouseButton (0))
                {
                    line.SetActive(true);
                }
                if (Input.GetMouseButtonUp(0))
                {
                    line.SetActive(false);
                }
            }
        }

    }
}
