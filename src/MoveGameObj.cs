/*
 * While two or more touches are down, the object is moved in its own space by the first touch's
 * drag distance times speed, with horizontal movement inverted.
 */
using UnityEngine;

public class MoveGameObj : MonoBehaviour {
    public float speed = 0.01f;

    // Update is called once per frame
    void Update () {
        if (Input.touchCount > 1 ) {
            if (Input.GetTouch (0).phase == TouchPhase.Moved ) {
                Vector3 offsetPos = Input.GetTouch (0).deltaPosition;
                transform.Translate (-offsetPos.x * speed, offsetPos.y * speed, 0); //左右
            }
        }
    }

}
