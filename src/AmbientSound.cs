/*
 * Starts the attached AudioSource when the LevelManager raises onLevelStart, and can replay it
 * after a pause each time it finishes.
 */
using UnityEngine;

public class AmbientSound : MonoBehaviour
{
    [SerializeField]
    private bool m_LoopAfterDelay;

    [SerializeField]
    private float m_LoopDelay;

    private AudioSource m_AudioSource;

    private LevelManager m_LevelManager;

    private bool m_ShouldPlay;

    private float m_DelayTimer;

    private void StartPlaying()
    {
        // Guards against repeated level-start events restarting the clip.
        if (!m_ShouldPlay)
        {
            m_AudioSource.Play();
            m_ShouldPlay = true;
        }
    }

    void Awake()
    {
        m_AudioSource = GetComponent<AudioSource>();

        m_LevelManager = FindObjectOfType<LevelManager>();
        m_LevelManager.onLevelStart += StartPlaying;
    }

    void Update()
    {

        if (m_ShouldPlay && !m_AudioSource.isPlaying && m_LoopAfterDelay)
        {
            // Counts only silent time after the clip ends; once it exceeds m_LoopDelay the clip
            // replays and the count restarts from zero.
            m_DelayTimer += Time.deltaTime;
            if (m_DelayTimer > m_LoopDelay)
            {
                Debug.Log("Looping");
                m_AudioSource.Play();
                m_DelayTimer = 0;
            }
        }
    }
}
