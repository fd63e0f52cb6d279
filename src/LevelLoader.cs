/*
 * Loads scenes by build index or by name. CanLoadNextLevel both checks and stores the index that
 * LoadNextLevel then loads. StartLevel fires the static LevelStartRequested, which a waiting
 * LevelManager listens to.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelLoader : MonoBehaviour
{

    /// <summary>
    /// StartLevel calls this without a null check, so a handler must be subscribed first.
    /// </summary>
    public static Action LevelStartRequested;

    private string m_MainMenu = "Main_Menu";
    public static string NextLevel = "Living_Room";
    private int NextLevelIndex = 1;

    [SerializeField]
    CanvasGroup m_Fader;

    public void LoadNextLevel(bool additive = false)
    {
        if (!CanLoadNextLevel())
        {
            Debug.Log($"Next level Index is {NextLevelIndex} can't load that level");
            return;
        }

        // MainMenu passes true, so the level loads under the menu while the menu stays open.
        SceneManager.LoadScene(NextLevelIndex, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
    }

    public bool CanLoadNextLevel()
    {
        // Example: an active scene at index 3 gives 4, while a scene named "Startup" at index 0
        // gives 2, skipping index 1.
        NextLevelIndex = SceneManager.GetActiveScene().buildIndex + 1;

        if (SceneManager.GetActiveScene().name == "Startup")
        {
            NextLevelIndex++;
        }

        if (SceneManager.sceneCountInBuildSettings > NextLevelIndex)
        {
            return true;
        }

        return false;
    }

    public void StartLevel()
    {

        LevelStartRequested();

        Time.timeScale = 1;
    }

    void OnMenuUnloaded(AsyncOperation operation)
    {
        
    }

    public void LoadSpecificLevel(int levelIndex)
    {
        SceneManager.LoadScene(levelIndex);
    }

    public void ReloadLevel()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    private void Awake()
    {
    }

}
