/*
 * Draws a back button in the top-left corner. When pressed, it asks the object tagged SceneMgr to
 * remove the active scene by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;//添加命名空间




public class Back2Scene : MonoBehaviour
{
    /// <summary>
    /// 调整按钮样式的
    /// </summary>
    public GUIStyle sy;
    /// <summary>
    /// 要激活的场景名字
    /// </summary>
    string mainSceneName = "MainAR";
    void Start()
    {
        sy = new GUIStyle();
        //设置按钮的背景
        sy.normal.background = null;

        //设置字体大小
        sy.fontSize = 50;
        sy.normal.textColor = Color.white;
    }
    void OnGUI()//用OnGUI只是为了方便，用什么其他的都可以
    {
        if (GUI.Button(new Rect(30, 30, 90, 90), Resources.Load<Texture>("Sprites/back"), sy))//用Resources里面的图片
        {
            Scene currscene = SceneManager.GetActiveScene();
            Scene main = SceneManager.GetSceneByName(mainSceneName);
            // An object tagged SceneMgr that handles removeScene must exist; it receives the
            // active scene's name.
            GameObject scenemgr = GameObject.FindGameObjectWithTag("SceneMgr");
            scenemgr.SendMessage("removeScene", currscene.name);
        }
    }
}
