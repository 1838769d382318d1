// Stand-in of the UniWebView plug-in: a web view that fetches its URL over HTTP, reports the load, records the JavaScript it is asked to run, and closes when the host closes it.
using System.Collections.Generic;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

    public event LoadCompleteDelegate OnLoadComplete;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;

    public static readonly List<UniWebView> OpenViews = new List<UniWebView>();
    public readonly List<string> JavaScripts = new List<string>();
    public string url;
    public string PageText { get; private set; }
    [System.NonSerialized] WWW www;

    void Awake() { OpenViews.Add(this); }
    void OnDestroy() { OpenViews.Remove(this); }

    // The page arrives in the background; OnLoadComplete is raised from a later Update.
    public void Load(string aUrl)
    {
        url = aUrl;
        PageText = null;
        www = new WWW(aUrl);
    }

    void Update()
    {
        if (www == null || !www.isDone) return;
        bool ok = string.IsNullOrEmpty(www.error);
        PageText = ok ? www.text : null;
        string error = ok ? string.Empty : www.error;
        www = null;
        if (OnLoadComplete != null) OnLoadComplete(this, ok, error);
    }

    public void Show() { }
    public void EvaluatingJavaScript(string javaScript) { JavaScripts.Add(javaScript); }

    // Host: the user closes the view; unless a handler of OnWebViewShouldClose says false, its object goes.
    public void CloseFromHost()
    {
        if (OnWebViewShouldClose != null)
            foreach (WebViewShouldCloseDelegate d in OnWebViewShouldClose.GetInvocationList())
                if (!d(this)) return;
        OpenViews.Remove(this);
        Destroy(gameObject);
    }

    public static void CloseAll() { foreach (var v in OpenViews.ToArray()) v.CloseFromHost(); }
}
