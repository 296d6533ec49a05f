using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays short sound effects by name through a small pool of AudioSources, taken in turn, so
/// overlapping or rapidly repeated calls only cut off the oldest sound still playing.
/// </summary>
public class SfxHelper : MonoBehaviour
{
    public static SfxHelper Instance;

    public List<SfxSoundData> sfxList;
    private Dictionary<string, AudioClip> sfxDictionary;

    public int sourceCount = 6;
    private List<AudioSource> sources;
    private int nextSource;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this);

        sources = new List<AudioSource>();
        for (int i = 0; i < sourceCount; i++)
        {
            sources.Add(gameObject.AddComponent<AudioSource>());
        }

        // A repeated sfxName keeps the last entry's clip.
        sfxDictionary = new Dictionary<string, AudioClip>();
        foreach (var sfx in sfxList)
        {
            sfxDictionary[sfx.sfxName] = sfx.sfxFile;
        }
    }

    /// <summary>
    /// An unknown name or a null clip plays nothing.
    /// </summary>
    public void PlaySfx(string sfxName, float volume = 1f)
    {
        AudioClip clip;
        if (!sfxDictionary.TryGetValue(sfxName, out clip) || clip == null)
        {
            if (GameData.Instance != null && GameData.Instance.showLog)
                Debug.Log("sfx not found: " + sfxName);
            return;
        }

        AudioSource source = sources[nextSource];
        nextSource = (nextSource + 1) % sources.Count;
        source.Stop();
        source.clip = clip;
        source.volume = volume;
        source.Play();
    }

    /// <summary>
    /// Replaces the clip registered as sfxName, or registers it; used for per-monster sounds.
    /// </summary>
    public void ChangeSfxClip(string sfxName, AudioClip clip)
    {
        sfxDictionary[sfxName] = clip;
    }
}

/// <summary>
/// One named sound effect; sfxName is the lookup key used by PlaySfx.
/// </summary>
[System.Serializable]
public class SfxSoundData
{
    public string sfxName;
    public AudioClip sfxFile;
}
