// Stand-in of the app's own missing component ChangeScene, of the "ChangeScene" scene.
using UnityEngine;

public class ChangeScene : MonoBehaviour
{
    public static bool isMultiScene = false;
}
