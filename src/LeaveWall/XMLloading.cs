/*
 * Saves and restores the items placed under the object named "leaveWall" as an XML file in
 * persistentDataPath. Save writes one element per direct child, chosen by layer: layer 13 as ziti
 * with its TextMesh text, layer 11 as tuya, and layer 14 as tupian with its ImageChoose index.
 * Every element carries world position, local Euler angles and local scale. huifu reads the file
 * back and clones the matching prefab for each element. It restores each clone's transform and
 * layer and parents it under this component's object. Start must run first, because it fills dd
 * and path.
 */
using UnityEngine;
using System.Xml;

namespace LeaveWall
{
    public class XMLloading : MonoBehaviour
    {
        /// <summary>
        /// Prefabs cloned by huifu, one for each element name. ziti needs a TextMesh below it, and
        /// tupian needs an ImageChoose below it.
        /// </summary>
        public GameObject ziti;
        public GameObject tuya;
        public GameObject tupian;


        private GameObject dd;
        private string path;
        // Use this for initialization
        void Start()
        {
            // Save depends on an active object named leaveWall existing when Start runs.
            dd = GameObject.Find("leaveWall");
            // Save and huifu share this path, so a restore reads whatever the last Save wrote.
            path = Application.persistentDataPath + "/yang.xml";
        }

        public void Save()
        {
            // Each Save builds a new document and replaces the file, so the file holds only the
            // children present at that moment.
            XmlDocument xmlDoc = new XmlDocument();

            //root元素下
            XmlNode rootNode = xmlDoc.CreateElement("root");
            xmlDoc.AppendChild(rootNode);


            // Iterating a Transform visits direct children only, and children on any layer other
            // than 11, 13 or 14 are skipped.
            foreach (Transform trans in dd.transform)
            {
                if (trans.gameObject.layer == 13)
                {
                    XmlElement elmNew0 = xmlDoc.CreateElement("ziti");
                    // Numbers become text by string concatenation, which uses the current culture.
                    // float.Parse in huifu also uses the current culture, so reading a file back
                    // relies on the same culture settings.
                    elmNew0.SetAttribute("posX", trans.transform.position.x + "");
                    elmNew0.SetAttribute("posY", trans.transform.position.y + "");
                    elmNew0.SetAttribute("posZ", trans.transform.position.z + "");
                    // Rotation is saved as local Euler angles, while position is saved in world
                    // space. huifu combines these angles with its own object's rotation.
                    elmNew0.SetAttribute("rotX", trans.transform.localEulerAngles.x + "");
                    elmNew0.SetAttribute("rotY", trans.transform.localEulerAngles.y + "");
                    elmNew0.SetAttribute("rotZ", trans.transform.localEulerAngles.z + "");
                    elmNew0.SetAttribute("scaX", trans.transform.localScale.x + "");
                    elmNew0.SetAttribute("scaY", trans.transform.localScale.y + "");
                    elmNew0.SetAttribute("scaZ", trans.transform.localScale.z + "");
                    elmNew0.SetAttribute("text", trans.GetComponentInChildren<TextMesh>().text );

                    rootNode.AppendChild(elmNew0);
                }
                if (trans.gameObject.layer == 11)
                {
                    XmlElement elmNew0 = xmlDoc.CreateElement("tuya");
                    elmNew0.SetAttribute("posX", trans.transform.position.x + "");
                    elmNew0.SetAttribute("posY", trans.transform.position.y + "");
                    elmNew0.SetAttribute("posZ", trans.transform.position.z + "");
                    elmNew0.SetAttribute("rotX", trans.transform.localEulerAngles.x + "");
                    elmNew0.SetAttribute("rotY", trans.transform.localEulerAngles.y + "");
                    elmNew0.SetAttribute("rotZ", trans.transform.localEulerAngles.z + "");
                    elmNew0.SetAttribute("scaX", trans.transform.localScale.x + "");
                    elmNew0.SetAttribute("scaY", trans.transform.localScale.y + "");
                    elmNew0.SetAttribute("scaZ", trans.transform.localScale.z + "");

                    rootNode.AppendChild(elmNew0);
                } 
                if (trans.gameObject.layer == 14)
                {
                    XmlElement elmNew0 = xmlDoc.CreateElement("tupian");
                    elmNew0.SetAttribute("posX", trans.transform.position.x + "");
                    elmNew0.SetAttribute("posY", trans.transform.position.y + "");
                    elmNew0.SetAttribute("posZ", trans.transform.position.z + "");
                    elmNew0.SetAttribute("rotX", trans.transform.localEulerAngles.x + "");
                    elmNew0.SetAttribute("rotY", trans.transform.localEulerAngles.y + "");
                    elmNew0.SetAttribute("rotZ", trans.transform.localEulerAngles.z + "");
                    elmNew0.SetAttribute("scaX", trans.transform.localScale.x + "");
                    elmNew0.SetAttribute("scaY", trans.transform.localScale.y + "");
                    elmNew0.SetAttribute("scaZ", trans.transform.localScale.z + "");
                    // The image is stored only as its sprite index, so a restore depends on the
                    // tupian prefab having the same sprite order.
                    elmNew0.SetAttribute("tu", trans.GetComponentInChildren<ImageChoose>().index + "");

                    rootNode.AppendChild(elmNew0);
                }
            }
            xmlDoc.Save(path);
        }

        public void huifu()
        {
            XmlDocument xmlDoc = new XmlDocument();
            // A null XmlResolver stops Load from fetching external resources that the file
            // references, such as a DTD.
            xmlDoc.XmlResolver = null;
            // Load throws when no file exists at path yet, for example before the first Save.
            xmlDoc.Load(path);

            XmlNode root = xmlDoc.DocumentElement;

            //这个是用来储存直接子级的
            XmlNodeList xlist = root.ChildNodes;

            
            print(xlist.Count);

            // The foreach casts every child node to XmlElement, so the file must hold only
            // elements under root, as files written by Save do. Elements with other names are
            // ignored.
            foreach (XmlElement xe in xlist)
            {
                print(xe.Name);
                if (xe.Name == "tuya")
                {
                    GameObject go = Instantiate(tuya);
                    float posX = float.Parse(xe.GetAttribute("posX"));
                    float posY = float.Parse(xe.GetAttribute("posY"));
                    float posZ = float.Parse(xe.GetAttribute("posZ"));
                    float rotX = float.Parse(xe.GetAttribute("rotX"));
                    float rotY = float.Parse(xe.GetAttribute("rotY"));
                    float rotZ = float.Parse(xe.GetAttribute("rotZ"));
                    float scaX = float.Parse(xe.GetAttribute("scaX"));
                    float scaY = float.Parse(xe.GetAttribute("scaY"));
                    float scaZ = float.Parse(xe.GetAttribute("scaZ"));

                    go.transform.position = new Vector3(posX, posY, posZ);
                    // The restored rotation is this object's world rotation times the saved
                    // angles. Example: with this object unrotated, saved angles (0,90,0) become a
                    // world yaw of 90 degrees.
                    go.transform.rotation = transform.rotation * Quaternion.Euler(rotX, rotY, rotZ);
                    go.transform.localScale = new Vector3(scaX, scaY, scaZ);
                    go.SetActive(true);
                    // Layers are set again on each clone, so a later Save classifies the restored
                    // items the same way.
                    go.layer = 11;
                    // SetParent keeps the world pose just assigned while moving the clone under
                    // this object.
                    go.transform.SetParent(transform);
                } 
                if (xe.Name == "tupian")
                {
                    GameObject go = Instantiate(tupian);
                    float posX = float.Parse(xe.GetAttribute("posX"));
                    float posY = float.Parse(xe.GetAttribute("posY"));
                    float posZ = float.Parse(xe.GetAttribute("posZ"));
                    float rotX = float.Parse(xe.GetAttribute("rotX"));
                    float rotY = float.Parse(xe.GetAttribute("rotY"));
                    float rotZ = float.Parse(xe.GetAttribute("rotZ"));
                    float scaX = float.Parse(xe.GetAttribute("scaX"));
                    float scaY = float.Parse(xe.GetAttribute("scaY"));
                    float scaZ = float.Parse(xe.GetAttribute("scaZ"));
                    int tu = int.Parse(xe.GetAttribute("tu"));
                    go.transform.position = new Vector3(posX, posY, posZ);
                    go.transform.rotation = transform.rotation * Quaternion.Euler(rotX, rotY, rotZ);
                    go.transform.localScale = new Vector3(scaX, scaY, scaZ);
                    go.GetComponentInChildren<ImageChoose>().index = tu;
                    // Setting choose makes ImageChoose apply sprite[tu] on its next Update after
                    // the clone is activated.
                    go.GetComponentInChildren<ImageChoose>().choose = true;
                    go.SetActive(true);
                    go.layer = 14;
                    go.transform.SetParent(transform);
                }
                if (xe.Name == "ziti")
                {
                    GameObject go = Instantiate(ziti);

                    float posX = float.Parse(xe.GetAttribute("posX"));
                    float posY = float.Parse(xe.GetAttribute("posY"));
                    float posZ = float.Parse(xe.GetAttribute("posZ"));
                    float rotX = float.Parse(xe.GetAttribute("rotX"));
                    float rotY = float.Parse(xe.GetAttribute("rotY"));
                    float rotZ = float.Parse(xe.GetAttribute("rotZ"));
                    float scaX = float.Parse(xe.GetAttribute("scaX"));
                    float scaY = float.Parse(xe.GetAttribute("scaY"));
                    float scaZ = float.Parse(xe.GetAttribute("scaZ"));
                    go.transform.position = new Vector3(posX, posY, posZ);
                    go.transform.rotation = transform.rotation * Quaternion.Euler(rotX, rotY, rotZ);
                    go.transform.localScale = new Vector3(scaX, scaY, scaZ);
                    string text = xe.GetAttribute("text");
                    // The saved text goes to the first TextMesh found under the clone.
                    go.GetComponentInChildren<TextMesh>().text = text;
                    go.SetActive(true);
                    go.layer = 13;
                    go.transform.SetParent(transform);
                }
            }
        }
    }
}
