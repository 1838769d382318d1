/*
 * While the shared runing flag is set, both road transforms slide along negative world Z at one
 * unit per second, so the scene appears to drive forward.
 */
using UnityEngine;

public class NavigationCar : MonoBehaviour
{
    public static bool scanOneCar = false;
    public static bool runing = false;

    public Transform transRoad1;
    public Transform transRoad2;
    int index = 0;

    void Start()
    {
        
    }

    void Update()
    {
        if (NavigationCar.runing)
        {
            transRoad1.Translate(Vector3.forward * -1 * Time.deltaTime, Space.World);
            transRoad2.Translate(Vector3.forward * -1 * Time.deltaTime, Space.World);
        }
     
    }
}
