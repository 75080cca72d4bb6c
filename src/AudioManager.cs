/*
 * Plays background music on one AudioSource and sound effects as one-shots on a second, picking
 * clips by name from the inspector arrays. Awake makes sure both sources exist, and Update copies
 * the shared static volumes onto them.
 */
using UnityEngine;

/// <summary>
/// BGM と SE を鳴らす。クリップはシーンごとに bgmClips / seClips に名前付きで入れておく。
/// BGM は一つのソースで（LoopOn でループ）、SE はもう一つのソースでワンショット再生する。
/// </summary>
public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
    // 音量（OptionManager が PlayerPrefs とスライダーから設定する）
    public static float m_BgmVol = 0.5f;
    public static float m_seVol = 0.5f;

    public AudioClip[] bgmClips;
    public AudioClip[] seClips;

    [SerializeField] private AudioSource bgmSource;
    [SerializeField] private AudioSource seSource;

    void Awake()
    {
        // Sources left unassigned in the inspector are added here, since every later method
        // assumes both are non-null.
        if (bgmSource == null) bgmSource = gameObject.AddComponent<AudioSource>();
        if (seSource == null) seSource = gameObject.AddComponent<AudioSource>();
    }

    // Volume changes take effect on the next frame.
    void Update()
    {
        bgmSource.volume = m_BgmVol;
        seSource.volume = m_seVol;
    }

    //BGM再生（ループはLoopOnかソースの設定で）
    public void PlayBGM(string clipName)
    {
        AudioClip clip = FindClip(bgmClips, clipName);
        // An unknown name only logs, through FindClip, and leaves the current BGM playing.
        if (clip == null) return;
        bgmSource.clip = clip;
        bgmSource.volume = m_BgmVol;
        bgmSource.Play();
    }

    public void LoopOn()
    {
        // Nothing in this class sets loop back to false, so later PlayBGM calls loop too.
        bgmSource.loop = true;
    }

    public void StopBGM()
    {
        bgmSource.Stop();
    }

    //SE再生
    public void PlaySE(string clipName)
    {
        AudioClip clip = FindClip(seClips, clipName);
        if (clip == null) return;
        seSource.volume = m_seVol;
        seSource.PlayOneShot(clip);
    }

    private AudioClip FindClip(AudioClip[] clips, string clipName)
    {
        if (clips != null)
        {
            foreach (AudioClip clip in clips)
            {
                // The first exact, case-sensitive name match wins, and null slots are skipped.
                if (clip != null && clip.name == clipName) return clip;
            }
        }
        Debug.Log("AudioManager: no clip named " + clipName);
        return null;
    }
}
