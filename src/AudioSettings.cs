/*
 * Keeps UI sliders, PlayerPrefs and an AudioMixer in step for four volume channels, and pushes a
 * mouse sensitivity value into PlayerController. Start writes defaults when no saved master volume
 * exists, then LoadSettings copies the stored values into the sliders and the mixer. Each Set
 * method reads its slider, stores the value, converts it for the mixer and saves.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class AudioSettings : MonoBehaviour
{
    [SerializeField]
    private AudioMixer m_Mixer;

    [SerializeField]
    private Slider m_MasterVolume;

    [SerializeField]
    private Slider m_MusicVolume;

    [SerializeField]
    private Slider m_SFXVolume;

    [SerializeField]
    private Slider m_AmbienceVolume;

    [SerializeField]
    private Slider m_Sens;

    public void LoadSettings()
    {
        float master = PlayerPrefs.GetFloat("Master Volume");
        m_MasterVolume.value = master;
        // Slider values are linear gains, and Log10 times 20 turns them into decibels, so 1 gives
        // 0 dB and 0.5 gives about -6 dB.
        m_Mixer.SetFloat("Master Volume", Mathf.Log10(master) * 20);

        float musicVolume = PlayerPrefs.GetFloat("Music Volume");
        m_MusicVolume.value = musicVolume;
        m_Mixer.SetFloat("Music Volume", Mathf.Log10(musicVolume) * 20);

        float sfx = PlayerPrefs.GetFloat("Sound Effects Volume");
        m_SFXVolume.value = sfx;
        m_Mixer.SetFloat("Sound Effects Volume", Mathf.Log10(sfx) * 20);

        float ambience = PlayerPrefs.GetFloat("Ambience Volume");
        m_AmbienceVolume.value = ambience;
        m_Mixer.SetFloat("Ambience Volume", Mathf.Log10(ambience) * 20);

        // Only sensitivity has a fallback of 0.1 when no value is stored, and both axes get the
        // same value.
        float sens = PlayerPrefs.GetFloat("SENS", 0.1f);
        PlayerController.mouseSensitivity = new Vector2(sens, sens);

        PlayerPrefs.Save();
    }

    public void SetMasterVolume()
    {
        PlayerPrefs.SetFloat("Master Volume", m_MasterVolume.value);
        // This is the same linear-to-decibel conversion as LoadSettings, applied to the slider
        // value that was just stored.
        m_Mixer.SetFloat("Master Volume", Mathf.Log10(m_MasterVolume.value) * 20);
        PlayerPrefs.Save();
    }

    public void SetMusicVolume()
    {
        PlayerPrefs.SetFloat("Music Volume", m_MusicVolume.value);
        m_Mixer.SetFloat("Music Volume", Mathf.Log10(m_MusicVolume.value) * 20);
        PlayerPrefs.Save();
    }

    public void SetSFXVolume()
    {
        PlayerPrefs.SetFloat("Sound Effects Volume", m_SFXVolume.value);
        m_Mixer.SetFloat("Sound Effects Volume", Mathf.Log10(m_SFXVolume.value) * 20);
        PlayerPrefs.Save();
    }

    public void SetAmbienceVolume()
    {
        PlayerPrefs.SetFloat("Ambience Volume", m_AmbienceVolume.value);
        m_Mixer.SetFloat("Ambience Volume", Mathf.Log10(m_AmbienceVolume.value) * 20);
        PlayerPrefs.Save();
    }

    public void SetDefaultAudioSettings()
    {
        PlayerPrefs.SetFloat("Master Volume", 1f);
        m_Mixer.SetFloat("Master Volume", 1f);

        PlayerPrefs.SetFloat("Music Volume", 1f);
        m_Mixer.SetFloat("Music Volume", 1f);

        PlayerPrefs.SetFloat("Sound Effects Volume", 1f);
        m_Mixer.SetFloat("Sound Effects Volume", 1f);

        PlayerPrefs.SetFloat("Ambience Volume", 1f);
        m_Mixer.SetFloat("Ambience Volume", 1f);

        PlayerPrefs.Save();
    }

    public void SetSens()
    {
        PlayerPrefs.SetFloat("SENS", m_Sens.value);
        PlayerController.mouseSensitivity = new Vector2(m_Sens.value, m_Sens.value);
    }

    private void Start()
    {
        if (!PlayerPrefs.HasKey("Master Volume"))
        {
            // A missing master volume key is treated as a first run, and after the defaults are
            // written, LoadSettings reads them back.
            SetDefaultAudioSettings();
        }
        LoadSettings();
    }
}
