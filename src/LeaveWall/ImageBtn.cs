/*
 * Button handler that shows an image on the shared Word. On the first click it clones the image
 * prefab and parks it 18 units in front of the main camera, facing the camera. On every click it
 * tags word.image as layer 14 and tells its ImageChoose which sprite index to show.
 */
using UnityEngine;

namespace LeaveWall
{
    public class ImageBtn : MonoBehaviour
    {
        public GameObject image;
        public GameObject im;

        public Word word;

        public int index;
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void OnClickUpload()
        {
            // The clone is stored on word.image, so later clicks reuse it and only change the
            // index. Word.OnClickUpload clears that field, which lets the next click create a
            // fresh one.
            if (word.image == null)
            {
                im = GameObject.Instantiate(image);
                word.image = im;
                im.transform.gameObject.SetActive(true);
                im.transform.SetParent(Camera.main.transform);
                im.transform.localPosition = new Vector3(0, 0, 18);
                im.transform.LookAt(Camera.main.transform);
            }
            word.image.layer = 14;
            // choose is set before init, but ImageChoose reads index only in its own Update, so
            // both values are in place when the sprite changes.
            word.image.GetComponentInChildren<ImageChoose>().choose = true;
            word.image.GetComponentInChildren<ImageChoose>().init(index);
        }

    }
}
