/*
 * Plays UI clips one at a time through this GameObject's AudioSource, stopping any clip still
 * playing first.
 */
#region

using UnityEngine;

#endregion

public class UISoundManager : MonoBehaviour
{
    private AudioSource m_AudioSource;
    public void PlaySound(AudioClip sound)
    {
        if (m_AudioSource.isPlaying)
        {
            m_AudioSource.Stop();
        }

        m_AudioSource.clip = sound;
        m_AudioSource.Play();
    }

    private void Awake()
    {
        // Needs an AudioSource on this GameObject; it is fetched once, before PlaySound uses it.
        m_AudioSource = GetComponent<AudioSource>();
    }
}
