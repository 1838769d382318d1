/*
 * A balloon rises along its local up axis at speed units per second and is destroyed after time
 * seconds, about 9 units with the defaults.
 */
using UnityEngine;

namespace ShootBallon
{
    public class QiQiuAction : MonoBehaviour
    {
        public float speed = 3;
        public float time = 3;
        // Use this for initialization
        void Start()
        {
            Destroy(gameObject, time);
        }

        // Update is called once per frame
        void Update()
        {
            transform.Translate(Vector3.up * speed * Time.deltaTime);
        }
    }
}
