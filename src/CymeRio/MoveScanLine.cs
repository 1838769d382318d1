/*
 * Moves the object back and forth on a sine wave around its starting local position, on whichever
 * axes are enabled, scaled per axis by amplitude.
 */
using UnityEngine;
using UnityEngine.UI;


namespace CymeRio
{
    public class MoveScanLine : MonoBehaviour
    {
        public float speed = 1.2f;
        public Vector3 amplitude = Vector3.one;

        public bool moveX;
        public bool moveY;
        public bool moveZ;

        Transform tr;
        float counter = 0f;

        Vector3 initialOffsets;

        bool isInited = false;


        public bool isForLand = false;

        void Update()
        {
            // The centre is captured on the first Update, so any move made before that frame
            // becomes the resting point.
            if (!isInited)
            {
                tr = GetComponent<Transform>();
                initialOffsets = tr.localPosition;
                counter = 0f;
                isInited = true;

            }

            // With speed 1.2, one full cycle takes 2π/1.2 ≈ 5.2 seconds.
            counter += Time.deltaTime * speed;
            Vector3 v3 = new Vector3((moveX ? initialOffsets.x + amplitude.x * Mathf.Sin(counter): initialOffsets.x) , (moveY ? initialOffsets.y + amplitude.y * Mathf.Sin(counter) : initialOffsets.y), (moveZ ? initialOffsets.z + amplitude.z * Mathf.Sin(counter): initialOffsets.z));
            tr.localPosition = v3;
        }
    }
}
