/*
 * Places user content on a wall by casting a ray from the mouse. Confirm or Scrawl turns ray mode
 * on. In scrawl mode, holding the button over a layer-10 collider stamps img copies there.
 * Otherwise, a click on a layer-12 collider either moves the saved scrawl board there or drops a
 * Text copy with the typed text. OnClickScrawl, OnClickClean and OnClickSave create, destroy and
 * hand over the board s, and camera yaw follows mouse drags only while PC is true.
 */
using UnityEngine;
using UnityEngine.UI;
namespace LeaveWall
{
    public class Word : MonoBehaviour
    {
        public Button Scrawl;
        public GameObject Scrawlprefab;
        public Button uploadbtn;
        public Button Confirm;
        public InputField Import;
        public GameObject Text;
        public GameObject img;
        /// <summary>
        /// PC gates camera rotation, and ispc holds the value restored after a scrawl board is
        /// placed. Start sets both to false.
        /// </summary>
        private bool PC;
        private bool ispc;

        public bool scrawl;
        private bool isray;

        private float horizontalSpeed = 2f;
        private float verticalSpeed = 2f;

        public GameObject image;

        private GameObject s;

        public GameObject target;


        // Use this for initialization
        void Start()
        {
            gameObject.transform.position = Camera.main.transform.position;
            PC = false;
            ispc = PC;
            uploadbtn.onClick.AddListener(OnClickUpload);
            Confirm.onClick.AddListener(OnClickConfirm);
            Scrawl.onClick.AddListener(OnClickScrawl);
        }

        void CameraRot()
        {
            if (Input.GetMouseButton(0))
            {
                // Only horizontal mouse movement is applied, as a yaw about the camera's Y axis.
                float rotationX = horizontalSpeed * Input.GetAxis("Mouse X");
                float rotationY = verticalSpeed * Input.GetAxis("Mouse Y");
                Camera.main.transform.Rotate(0, rotationX, 0);
            }
        }

        private void FixedUpdate()
        {

            if (PC)
                CameraRot();
        }

        // Update is called once per frame
        void Update()
        {

            // isray is off until Confirm or Scrawl is clicked, and a layer-12 placement turns it
            // off again, so each Confirm places one item.
            if (!isray)
                return;

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                // In scrawl mode a new img is spawned every frame the button is held over layer
                // 10, which builds a continuous stroke. PC is forced off so that dragging draws
                // instead of turning the camera.
                if (scrawl)
                {
                    PC = false;
                    if (hit.collider.gameObject.layer == 10 && Input.GetMouseButton(0))
                    {
                        GameObject go = Instantiate(img, hit.point, hit.collider.transform.rotation);
                        go.SetActive(true);
                        go.layer = 11;
                        go.transform.SetParent(hit.transform);
                    }
                }
                else
                {
                    if (hit.collider.gameObject.layer == 12 && Input.GetMouseButtonDown(0))
                    {
                        isray = false;
                        if (target != null)
                        {
                            PC = ispc;
                            target.transform.position = hit.point;
                            // GetComponentsInChildren returns target itself at index 0, so
                            // reparenting starts at index 1. The strokes are moved under this
                            // object before target is destroyed, so they survive the Destroy.
                            Transform[] strokes = target.GetComponentsInChildren<Transform>();
                            for (int i = 2; i < strokes.Length; i++)
                            {
                                strokes[i].parent = transform;
                            }
                            if(strokes.Length >= 2)
                            {
                                strokes[1].parent = transform;
                            }
                            Destroy(target);
                            target = null;
                        }
                        else
                        {
                            // With no saved scrawl waiting, the click places a text item as layer
                            // 13 under this object.
                            GameObject go = Instantiate(Text, hit.point, hit.collider.transform.rotation);
                            go.layer = 13;
                            go.SetActive(true);
                            if (Import.text != null)
                            {
                                go.GetComponentInChildren<TextMesh>().text = Import.GetComponent<InputField>().text;
                            }
                            go.transform.SetParent(transform);
                        }
                    }
                }
            }
        }

        private void OnClickConfirm()
        {
            isray = true;
        }
        /// <summary>
        /// The local position is set while the image is still under its old parent (the camera,
        /// when ImageBtn created it). Assigning parent keeps that world pose, so the image is
        /// frozen 21 units in front of the camera. Clearing image lets ImageBtn make a new one.
        /// </summary>
        public void OnClickUpload()
        {
            if (image == null)
                return;
            image.transform.localPosition = new Vector3(0, 0, 21);
            image.transform.parent = transform;
            image = null;
        }

        private void OnClickScrawl()
        {
            scrawl = true;
            isray = true;
            if (s != null)
                return;
            // Only one board exists at a time; repeated clicks just turn ray mode back on.
            s = Instantiate(Scrawlprefab);
            s.SetActive(true);
            s.transform.SetParent(Camera.main.transform);
            s.transform.localPosition = new Vector3(0,0,18);
            s.transform.LookAt(Camera.main.transform);
        }

        public void OnClickClean()
        {
            scrawl = false;
            if (s != null)
                Destroy(s);
        }
        public void OnClickSave()
        {
            scrawl = false;

            if (s != null)
            {
                // The board is detached from the camera so it stays put in the world, and it is
                // handed to target for the next layer-12 click.
                s.transform.parent = null;
                target = s;
                s = null;
            }
        }
    }
}
