using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Queues analytics events and sends them to Google Analytics once per frame, so callers inside
/// tweens and button handlers never wait on the analytics client.
/// </summary>
public class AnalyticCache : MonoBehaviour
{
    public static AnalyticCache instance;

    private Queue<AnalyticData> cache = new Queue<AnalyticData>();

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this);
    }

    public void AddData(string category, string action, string label, int value = 1)
    {
        cache.Enqueue(new AnalyticData(category, action, label, value));
    }

    void Update()
    {
        SendAll();
    }

    /// <summary>
    /// Events queued in the last frame before quitting are still sent.
    /// </summary>
    void OnApplicationQuit()
    {
        if (instance != this)
            return;

        SendAll();
    }

    void SendAll()
    {
        while (cache.Count > 0)
        {
            AnalyticData data = cache.Dequeue();
            SA.Analytics.Google.GA_Manager.Client.SendEventHit(data.category, data.action, data.label, data.value);
        }
    }

    /// <summary>
    /// One queued event hit.
    /// </summary>
    private class AnalyticData
    {
        public string category;
        public string action;
        public string label;
        public int value;

        public AnalyticData(string category, string action, string label, int value)
        {
            this.category = category;
            this.action = action;
            this.label = label;
            this.value = value;
        }
    }
}
