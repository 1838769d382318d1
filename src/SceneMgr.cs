/*
 * Forwards a scene name to CymeRio.Util.removeScene and does nothing else.
 */
using UnityEngine;

public class SceneMgr : MonoBehaviour
{
    void removeScene(string sceneName)
    {
        CymeRio.Util.removeScene(sceneName);
    }
}
