/*
 * Opens Url once each time Openurl is set, or whenever OpenUrl is called directly.
 */
using UnityEngine;
using UnityEngine.Networking;

public class GetUrl : MonoBehaviour
{
    public string Url;
    public bool Openurl;
    void Start()
    {

    }

    void Update()
    {
        if (Openurl)
        {
            OpenUrl();
        }
    }
    public void OpenUrl()
    {
        // Cleared first so that the next frame does not open the address again.
        Openurl = false;
        WWW url = new WWW(Url);
        Application.OpenURL(url.url);
        url.Dispose();
    }
}
