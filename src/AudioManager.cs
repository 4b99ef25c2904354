/*
 * Plays one-shot sounds through a single AudioSource, which is added to a persistent object the
 * first time Instance is read. Every sound is skipped while the saved KEY_SOUND_OFF value is not
 * 0. SetSound flips that value and then refreshes the sound button's Off child, so after a toggle
 * the saved setting and the button agree.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the game's sounds while sound is on; created on first access and kept across scenes.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private const string KEY_SOUND_OFF = "KEY_SOUND_OFF";

    private static AudioManager sInstance = null;

    private AudioSource mAudioSource;
    private AudioClip mClickSound;

    public static AudioManager Instance
    {
        get
        {
            if (sInstance == null)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                sInstance = go.AddComponent<AudioManager>();
            }
            return sInstance;
        }
    }

    void Awake()
    {
        mAudioSource = gameObject.AddComponent<AudioSource>();
        mClickSound = Resources.Load<AudioClip>("click");
    }

    private bool IsSoundOn
    {
        get
        {
            return GamePlayerPrefs.GetInt(KEY_SOUND_OFF) == 0;
        }
    }

    public void PlaySound(AudioClip clip)
    {
        if (IsSoundOn)
        {
            mAudioSource.PlayOneShot(clip);
        }
    }

    public void PlayClickSound()
    {
        PlaySound(mClickSound);
    }

    /// <summary>
    /// The button's child "Off" shows while sound is off.
    /// </summary>
    public void UpdateSoundButton(Button soundButton)
    {
        soundButton.transform.Find("Off").gameObject.SetActive(!IsSoundOn);
    }

    public void SetSound(Button soundButton)
    {
        // Writes 1 when sound was on, so a missing key, read as 0, means sound on.
        GamePlayerPrefs.SetInt(KEY_SOUND_OFF, IsSoundOn ? 1 : 0);
        UpdateSoundButton(soundButton);
    }
}
