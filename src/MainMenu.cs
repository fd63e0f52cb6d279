using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    [SerializeField]
    LevelLoader m_LevelLoader;

    /// <summary>
    /// Loads the first level additively beneath the menu, so it sits ready while the menu is shown.
    /// </summary>
    private void Awake()
    {
        m_LevelLoader.LoadNextLevel(true);
    }

    public void OnStartButtonClicked()
    {
        AsyncOperation unloadOperation = SceneManager.UnloadSceneAsync("Main_Menu");

        // The level starts only after the unload completes, so LevelManager sees the menu as gone.
        unloadOperation.completed += OnSceneUnloaded;
    }

    void OnSceneUnloaded(AsyncOperation operation)
    {
        // The level's progress components were loaded before any purchase in the menu, so they
        // take the saved progress again before the level starts and saves.
        SaveSystem.Load();
        m_LevelLoader.StartLevel();
    }
}
