using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Resposible for controlling the PauseGame panel
/// </summary>
public class PauseMenu : MonoBehaviour
{
    [SerializeField]
    private GameObject m_PauseMenuPanel;

    [SerializeField]
    private Button m_RestartLevelButton;

    private PauseGame m_PauseGame;
    private LevelLoader m_LevelLoader;

    /// <summary>
    /// Toggles the Pause Panel Enabled or Disabled
    /// </summary>
    /// <param name="isGamePaused"></param>
    private void TogglePauseMenu(bool isGamePaused)
    {
        // Visible exactly while paused, the opposite of HUD.ToggleHUD.
        m_PauseMenuPanel.SetActive(isGamePaused);
    }

    /// <summary>
    /// Assigns logic to the Resume button in the Pause Menu Panel
    /// </summary>
    public void OnResumeButtonClicked()
    {
        // Resume reuses the pause toggle, so PauseGame raises onPauseToggled and this panel hides
        // itself.
        m_PauseGame.TogglePause(false);
    }

    private void Awake()
    {
        m_LevelLoader = FindObjectOfType<LevelLoader>();
        m_PauseGame = FindObjectOfType<PauseGame>();

        //Subscribes the activity state of the menu to the toggle Pause event 
        m_PauseGame.onPauseToggled += TogglePauseMenu;

        //Subscribes to the restart level button 
        m_RestartLevelButton.onClick.AddListener(()=>
        {
            // Reload is left to LevelLoader; this menu does not unpause first.
            m_LevelLoader.ReloadLevel();
        });
    }

    private void OnDestroy()
    {
        m_PauseGame.onPauseToggled -= TogglePauseMenu;
    }
}
