/*
 * Classifies its piece each frame: 0 when it is within 0.01 of its target, 2 otherwise. The value
 * is overridden to 1 when any Spring cube shares its spot but has a name different from target's.
 */
using UnityEngine;
namespace Spring
{
    public class SpringCube : MonoBehaviour
    {
        public GameObject target;
        public int x = 2;
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // The conversion to Vector2 drops z, so only x and y are compared.
            if (Vector2.Distance(transform.position, target.transform.position) < 0.01f)
            {
                x = 0;
            }
            else
            {
                x = 2;
            }

            for (int i = 0; i < Spring.spring.Cube.Count; i++)
            {
                if (Vector2.Distance(transform.position, Spring.spring.Cube[i].transform.position) < 0.01f)
                {
                    if (Spring.spring.Cube[i].name != target.name)
                    {
                        x = 1;
                    }
                }
            }

        }
    }
}
