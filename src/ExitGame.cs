/*
 * UI handlers that return to the main menu scene with time running at normal speed, or quit the
 * application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExitGame : MonoBehaviour
{

    public void QuitToMainMenu()
    {
        SceneManager.LoadScene("Main_Menu");
        if(Time.timeScale != 1)
        {
            Time.timeScale = 1;
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
