/*
 * Shows sprite[index] on the attached UI Image. The sprite is applied once, on the first Update
 * after choose is set, and choose is then cleared.
 */
using UnityEngine;
using UnityEngine.UI;
namespace LeaveWall
{
    public class ImageChoose : MonoBehaviour
    {
        public Sprite[] sprite;
        public bool choose;
        public int index = -1;
        // Use this for initialization
        void Start()
        {

        }
        public void init(int index)
        {
            this.index = index;
        }
        // Update is called once per frame
        void Update()
        {
            if (choose)
            {
                choose = false;
                // index must be a valid position in sprite by this point; the default of -1 is
                // not.
                gameObject.GetComponent<Image>().sprite = sprite[index];
            }
        }
    }
}
