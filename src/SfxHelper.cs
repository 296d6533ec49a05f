using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays short sound effects by name. Each call is a one-shot on the same AudioSource, so
/// overlapping or rapidly repeated calls just layer the clip.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SfxHelper : MonoBehaviour
{
    public static SfxHelper Instance;

    private AudioSource audioSource;

    public List<SfxSoundData> sfxList;
    private Dictionary<string, AudioClip> sfxDictionary;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this);

        audioSource = GetComponent<AudioSource>();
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
        audioSource.PlayOneShot(clip, volume);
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
