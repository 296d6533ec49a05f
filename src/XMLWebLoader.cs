using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Downloads XML text for the databases. The callback always runs, with false and null on an error,
/// so callers can fall back to their bundled XML.
/// </summary>
public class XMLWebLoader : MonoBehaviour
{
    public static XMLWebLoader Instance;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this);
    }

    public void LoadXMLDataFromWeb(string url, Action<bool, string> onLoaded)
    {
        StartCoroutine(LoadXML(url, onLoaded));
    }

    IEnumerator LoadXML(string url, Action<bool, string> onLoaded)
    {
        WWW www = new WWW(url);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            if (GameData.Instance.showLog)
                Debug.Log("xml load failed: " + url + " " + www.error);
            onLoaded(false, null);
        }
        else
        {
            onLoaded(true, www.text);
        }
    }
}
