/*
 * Touching anything on layer 10 destroys this object and zeroes Down.index. Any other trigger
 * contact increments Down.index.
 */
using UnityEngine;
namespace DownGame
{
    public class Trandown : MonoBehaviour
    {
        void Start()
        {

        }

        void Update()
        {

        }


        void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.layer == 10)
            { 
                Destroy(this.gameObject);
                Down.index = 0;
            }
            else
            {
                Down.index++;
            }
        }

    }
}
