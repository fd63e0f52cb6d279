/*
 * Stores the first level's name in LevelLoader.NextLevel, then opens the main menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Startup : MonoBehaviour
{
    [SerializeField]
    string firstLevelName;

    private void Awake()
    {
        LevelLoader.NextLevel = firstLevelName;

        SceneManager.LoadScene("Main_Menu");
    }
}
