// ChangeScene: the component of the "ChangeScene" scene.
using UnityEngine;

public class ChangeScene : MonoBehaviour
{
    public static bool isMultiScene = false;
}
