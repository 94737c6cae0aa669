/*
 * Plays background music, one-shot sounds, voice lines and random praise clips through three
 * AudioSources. They sit on a single instance that is built on demand from the Prefab/Audio
 * resource and kept across scene loads. The PlayerPrefs key IsAudioOpen, on by default, gates
 * every play call; OpenAudio and CloseAudio set it and then resume or pause. Enum values index
 * straight into the clip arrays, so their order must match the arrays set on the prefab.
 */
using UnityEngine;

public class AudioController : MonoBehaviour
{
    public enum MusicType
    {
        Main, Level, None
    }
    public enum SoundType
    {
        Button, Touch, Camera, Cheer, GlodCoin, Star
    }

    private static AudioController audioController;

    public AudioSource musicPlayer;
    public AudioSource soundPlayer;
    public AudioSource voicePlayer;
    public AudioClip[] musicClip;
    public AudioClip[] soundClip;
    public AudioClip[] voiceClip;

    public AudioClip[] appreciateClip_CN;
    public AudioClip[] appreciateClip_EN;

    /// <summary>
    /// The last music requested, kept even while audio is off so that ResumeAudio can start it
    /// later.
    /// </summary>
    private MusicType musicType = MusicType.None;

    private bool isMusicPause = false;

    // Use this for initialization
    void Start ()
    {
        musicPlayer.loop = true;
    }

    public void PlayMusic(MusicType type = MusicType.None)
    {
        // A request for the music already selected is ignored, and None never plays.
        if(type == musicType || type == MusicType.None)
        {
            return;
        }

        musicType = type;

        if (IsAudioOpen())
        {
            musicPlayer.clip = musicClip[(int)musicType];
            musicPlayer.Play();
        }
    }
    public void PlaySound(SoundType type)
    {
        if (IsAudioOpen())
        {
            soundPlayer.PlayOneShot(soundClip[(int)type]);
        }
    }
    public void PlayVoice(int type)
    {
        if (IsAudioOpen())
        {
            voicePlayer.PlayOneShot(voiceClip[type]);
        }
    }

    public void PlayAppreciate()
    {
        if (IsAudioOpen())
        {
            // Range(0, 3) gives 0 to 2, so each language array needs at least three clips.
            int index = UnityEngine.Random.Range(0, 3);
            if (!Global.IsEnglish())
            {
                voicePlayer.PlayOneShot(appreciateClip_CN[index]);
                Debug.Log("中文");
            }
            else
            {
                voicePlayer.PlayOneShot(appreciateClip_EN[index]);
                Debug.Log("英文");
            }
        }
    }

    public void PauseAudio()
    {
        if (musicPlayer.isPlaying)
        {
            // Only music is paused and flagged for resuming; sound and voice are stopped outright.
            isMusicPause = true;
            musicPlayer.Pause();
        }
        if (soundPlayer.isPlaying)
        {
            soundPlayer.Stop();
        }
        if (voicePlayer.isPlaying)
        {
            voicePlayer.Stop();
        }
    }
    public void ResumeAudio()
    {
        // A paused clip resumes only while it is still the stored type's; otherwise the stored type
        // starts below.
        if (isMusicPause && musicPlayer.clip == musicClip[(int)musicType])
        {
            isMusicPause = false;
            musicPlayer.UnPause();
        }
        else
        {
            // Clearing musicType first gets past the same-type check in PlayMusic. If the stored
            // type is None, nothing plays.
            MusicType tmpType = musicType;
            musicType = MusicType.None;
            PlayMusic(tmpType);
        }
    }
    public static void OpenAudio()
    {
        PlayerPrefs.SetInt("IsAudioOpen", 1);
        GetAudio().ResumeAudio();
    }
    public static void CloseAudio()
    {
        PlayerPrefs.SetInt("IsAudioOpen", 0);
        GetAudio().PauseAudio();
    }
    public static bool IsAudioOpen()
    {
        if (PlayerPrefs.GetInt("IsAudioOpen", 1) == 1)
        {
            return true;
        }
        return false;
    }

    public static AudioController GetAudio()
    {
        if(audioController == null)
        {
            GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Audio"));
            obj.transform.SetParent(Camera.main.transform.parent);
            audioController = obj.GetComponent<AudioController>();
            // Only a root object is kept across scene loads.
            obj.transform.SetParent(null);
            DontDestroyOnLoad(obj);
        }
        return audioController;
    }

    void OnDestroy()
    {
        musicPlayer = null;
        soundPlayer = null;
        voicePlayer = null;
        musicClip = null;
        soundClip = null;
        voiceClip = null;

        appreciateClip_CN = null;
        appreciateClip_EN = null;

        // Clearing the static reference lets GetAudio build a fresh instance.
        audioController = null;
    }
}
