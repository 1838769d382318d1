/*
 * Moves a spawned effect under FishCanvas toward the object named JinbiImag. Each frame it covers
 * 10% of the remaining x/y distance while keeping its own z, and it is destroyed after one second.
 */
using UnityEngine;

namespace Fishing
{
    public class FishEffCon : MonoBehaviour
    {

        Camera ca;
        GameObject canvas;
        Vector3 uipos;
        GameObject ui;

        void Start()
        {
            Destroy(gameObject, 1f);
            canvas = GameObject.Find("FishCanvas");
            GameObject g = GameObject.Find("FishCamera");
            ui = GameObject.Find("JinbiImag");
            ca = g.GetComponent<Camera>();

        }

        void Update()
        {
            transform.SetParent(canvas.transform);
            transform.position = Vector3.Lerp(transform.position, new Vector3(ui.transform.position.x, ui.transform.position.y, transform.position.z), 0.1f);

        }

    }
}
