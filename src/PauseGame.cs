/*
 * Escape toggles pause. Pausing stops time, frees the cursor and sets the static IsPaused that
 * PlayerController checks, and resuming reverses all three. After the level is completed, new
 * pauses are refused.
 */
using System;
using UnityEngine;

public class PauseGame : MonoBehaviour
{
    public static bool IsPaused;

    public event Action<bool> onPauseToggled;

    bool m_CanPause = true;

    LevelManager m_LevelManager;

    bool m_IsGamePaused;

    public void TogglePause(bool shouldPause)
    {
        // After completion only pausing is blocked, so a call with false still resumes the game.
        if (!m_CanPause & shouldPause)
        {
            return;
        }

        m_IsGamePaused = shouldPause;

        if (m_IsGamePaused)
        {
            Time.timeScale = 0;
            m_LevelManager.LockMouse(false);
            IsPaused = true;
        }
        else
        {
            Time.timeScale = 1;
            m_LevelManager.LockMouse(true);
            IsPaused = false;
        }

        onPauseToggled?.Invoke(m_IsGamePaused);
    }

    private void Awake()
    {
        // Requires a LevelManager in the loaded scenes.
        m_LevelManager = FindObjectOfType<LevelManager>();
        m_LevelManager.onLevelCompleted += () => { m_CanPause = false; };
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            TogglePause(!m_IsGamePaused);
        }
    }
}
