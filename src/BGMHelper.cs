/*
 * Plays background music through two AudioSources and keeps the mute setting across sessions. `ac`
 * is the source carrying the current track. PlayBGM fades a track in when nothing plays, or
 * switches `ac` to the other source and crossfades when a different clip plays. The two stored
 * tweens let each new fade kill the previous ones before it starts. Mute is saved to ObscuredPrefs
 * on pause, quit and disable, and loaded in Awake and on resume.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[RequireComponent(typeof(AudioSource))]
public class BGMHelper : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later copy destroys its own GameObject, so only one helper
    /// survives scene loads.
    /// </summary>
    public static BGMHelper Instance;
    public AudioSource firstAudio;

    public AudioSource secondAudio;

    public string defaultBGMName;

    public List<BGMSoundData> bgmList;
    /// <summary>
    /// Built from bgmList in Awake; two entries with the same bgmName make Dictionary.Add throw,
    /// and an unknown name in PlayBGM or InstantPlayBGM throws KeyNotFoundException.
    /// </summary>
    private Dictionary<string, AudioClip> bgmDictionary;
    /// <summary>
    /// Name of the last track started by PlayBGM or InstantPlayBGM, null until one is.
    /// </summary>
    private string prevBGM;

    private AudioSource ac;

    private Tween fadeoutTween;
    private Tween fadeInTween;

    private bool mute;
    public bool IsMute { get { return mute; } }
    private float volume;
    /// <summary>
    /// The backing field is also the level every fade returns to, so setting it updates both
    /// sources at once.
    /// </summary>
    public float Volume
    {
        get { return volume; }
        set
        {
            volume = value;
            secondAudio.volume = volume;
            firstAudio.volume = volume;
        }
    }
    [Range(0.0f, 1.0f)]
    public float initialVolume = 0.7f;
    public float fadeInDuration = 2.0f;
    public float fadeOutDuration = 2.0f;
    public float crossfadeDuration = 5.0f;
    public Ease crossfadeEase = Ease.InOutSine;
    public Ease fadeInEase = Ease.InSine;
    public Ease fadeOutEase = Ease.OutSine;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        Instance = this;

        // Music keeps playing while AudioListener.pause is set.
        firstAudio.ignoreListenerPause = true;
        secondAudio.ignoreListenerPause = true;
        ac = firstAudio;
        mute = ac.mute;
        volume = ac.volume;
        // Both sources start equal; Volume then overrides the level with initialVolume, and
        // LoadMuteState overrides mute with the saved value.
        secondAudio.mute = ac.mute;
        secondAudio.volume = ac.volume;
        Volume = initialVolume;
        LoadMuteState();
        MapBGMDictionary();
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Only the live instance saves, so a duplicate being destroyed cannot overwrite the stored
    /// state.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (Instance != this)
        {
            return;
        }
        SaveMuteState();
    }
    private void OnApplicationPause(bool pause)
    {
        if (Instance != this)
        {
            return;
        }
        if (pause)
        {
            SaveMuteState();
        }
        else
        {
            LoadMuteState();
        }
    }
    private void OnDisable()
    {
        if (Instance != this)
        {
            return;
        }
        SaveMuteState();
    }

    void LoadMuteState()
    {
        // A missing key reads as 0, so a first run starts unmuted.
        mute = ObscuredPrefs.GetInt("isBGMMuteState", 0) == 1;
        firstAudio.mute = mute;
        secondAudio.mute = mute;
    }
    void SaveMuteState()
    {
        int muteState = mute == true ? 1 : 0;
        ObscuredPrefs.SetInt("isBGMMuteState", muteState);
    }

    /// <summary>
    /// Changes only memory and the sources; the value reaches ObscuredPrefs at the next pause, quit
    /// or disable.
    /// </summary>
    public void MuteBgm()
    {
        mute = true;
        firstAudio.mute = true;
        secondAudio.mute = true;
    }
    public void UnMuteBgm()
    {
        mute = false;
        firstAudio.mute = false;
        secondAudio.mute = false;
    }

    void MapBGMDictionary()
    {
        bgmDictionary = new Dictionary<string, AudioClip>();
        foreach (var bgm in bgmList)
        {
            bgmDictionary.Add(bgm.bgmName, bgm.bgmFile);
        }
    }

    public void PlayDefaultBGM()
    {
        PlayBGM(defaultBGMName);
    }

    public void ReplayLastBGM()
    {
        // Does nothing until some track has been played.
        if (prevBGM != null)
        {
            PlayBGM(prevBGM);
        }
    }

    /// <summary>
    /// Same clip already playing: only prevBGM changes. Other clip playing: crossfade. Nothing
    /// playing: fade in.
    /// </summary>
    public void PlayBGM(string bgmName)
    {
        AudioClip clip = bgmDictionary[bgmName];
        // Skips entries whose bgmFile is null.
        if (clip != null)
        {
            if (ac.isPlaying)
            {
                if (ac.clip != clip)
                {
                    DoCrossFade(clip);
                }
            }
            else
            {
                DoFadeIn(clip);
            }
            prevBGM = bgmName;
        }
    }
    public void InstantPlayBGM(string bgmName)
    {
        AudioClip clip = bgmDictionary[bgmName];

        if (clip != null)
        {
            // A running fade-out is completed first, so its end does not stop the track started here.
            if (fadeoutTween != null) { fadeoutTween.Kill(true); }
            if (ac.isPlaying)
            {
                if (ac.clip != clip)
                {
                    ac.Stop();
                    ac.clip = clip;
                    ac.Play();
                }
            }
            else
            {
                ac.clip = clip;
                ac.Play();
            }
            prevBGM = bgmName;
        }
    }
    /// <summary>
    /// Stops only `ac`; an old source still fading out from a crossfade runs on until its tween
    /// completes.
    /// </summary>
    public void InstantStopBGM()
    {
        if (ac.isPlaying)
        {
            ac.Stop();
        }
    }
    public void StopBGM()
    {
        if (ac.isPlaying)
        {
            DoFadeOut();
        }
    }

    public void pauseBGM()
    {
        if (ac.isPlaying)
        {
            ac.Pause();
        }
    }

    /// <summary>
    /// Writes only the active source and leaves the Volume field as is, so the next fade returns to
    /// Volume.
    /// </summary>
    public void SetBGMVolume(float volume)
    {
        ac.volume = volume;
    }

    private void DoFadeIn(AudioClip clip)
    {
        // Completing a running fade-out stops its source, which may be the other one after a crossfade.
        if (fadeoutTween != null) { fadeoutTween.Kill(true); }
        // DOFade(0).From() runs from 0 up to the current volume, so the fade-in ends at Volume.
        // For example, fadeInDuration 2 goes from 0 to Volume over 2 s.
        ac.volume = volume;
        ac.clip = clip;
        ac.Play();

        fadeInTween = ac.DOFade(0, fadeInDuration).From().SetEase(fadeInEase);
    }
    private void DoFadeOut()
    {
        // Kill(false) leaves the volume where the fade-in reached, so the fade-out starts from
        // there.
        if (fadeInTween != null) { fadeInTween.Kill(false); }

        // The callback restores Volume before stopping, so the next Play on this source is not
        // silent.
        fadeoutTween = ac.DOFade(0, fadeOutDuration).SetEase(fadeOutEase).OnComplete(() =>
        {
            ac.volume = volume;
            ac.Stop();
        });
    }
    /// <summary>
    /// With crossfadeDuration 5, the old source goes from Volume to 0 and the new one from 0 to
    /// Volume over the same 5 s.
    /// </summary>
    private void DoCrossFade(AudioClip newclip)
    {
        if (fadeInTween != null) { fadeInTween.Kill(false); }
        // Killing without completing skips the old stop callbacks; the source `ac` now swaps to
        // may still be sounding from an earlier crossfade, which is why it is stopped below.
        if (fadeoutTween != null) { fadeoutTween.Kill(false); }

        AudioSource oldSource = ac;

        if (ac == firstAudio)
        {
            ac = secondAudio;
        }
        else
        {
            ac = firstAudio;
        }
        if (ac.isPlaying)
        {
            ac.Stop();
        }
        ac.clip = newclip;
        // Set before Play so the From() tween below rises to Volume.
        ac.volume = volume;
        ac.Play();

        // Both tweens are stored, so a crossfade started before they end kills them and the new
        // track is not faded out and stopped.
        fadeoutTween = oldSource.DOFade(0, crossfadeDuration).SetEase(crossfadeEase).OnComplete(() =>
        {
            oldSource.volume = volume;
            oldSource.Stop();
        });
        // The new source rises from 0 to Volume over the same duration.
        fadeInTween = ac.DOFade(0, crossfadeDuration).From().SetEase(crossfadeEase);
    }

}
/// <summary>
/// Pairs a lookup name with a clip for the inspector list bgmList.
/// </summary>
[System.Serializable]
public class BGMSoundData
{
    public string bgmName;
    public AudioClip bgmFile;
}
