/*
 * Clicking this object's collider runs whichever actions its flags enable: showing actprefab and
 * starting line drawing, hiding actprefab, or spawning insprefab at prefabtrans. Once drawing
 * starts, actprefab's LineRenderer is rebuilt every frame from the positions of the line objects,
 * and isRot keeps the popup facing the camera.
 */
using UnityEngine;

public class Popup : MonoBehaviour
{
    public GameObject actprefab;
    public GameObject insprefab;
    public Transform prefabtrans;
    public GameObject[] line;
    public bool SetAct;
    public bool SetunAct;
    public bool Instanc;
    public bool isline;
    public bool isRot;
    // Use this for initialization
    void Start()
    {
        isline = false;
    }

    // Update is called once per frame
    void Update()
    {
        
        if (isline && line.Length>1)
        {
            if (actprefab.GetComponent<LineRenderer>()!=null)
            {
                for (int i = 0; i < line.Length; i++)
                {
                    // The vertex count equals the number of line objects, so each entry supplies
                    // one vertex and moving those objects reshapes the drawn line.
                    actprefab.GetComponent<LineRenderer>().positionCount = line.Length;
                    actprefab.GetComponent<LineRenderer>().SetPosition(i, line[i].transform.position);                }            
            }            
        }
   
    }
    private void LateUpdate()
    {
        if (isRot)
        {
            gameObject.transform.rotation = Camera.main.transform.rotation;     
        }
    }
    void OnMouseDown()
    {
        if (SetAct)
        {
            actprefab.SetActive(true);
            isline = true;
        }

        if (SetunAct)
        {
            actprefab.SetActive(false);
        }
        if (Instanc)
        {
            Instantiate(insprefab, prefabtrans.transform.position,prefabtrans.rotation);
        }
    }
}
