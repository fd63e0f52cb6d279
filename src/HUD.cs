using UnityEngine;

/// <summary>
/// Resposnible for Hiding or Showing the HUD
/// </summary>
public class HUD : MonoBehaviour
{
    [SerializeField]
    private GameObject m_HUDContainer;

    private LevelManager m_LevelManager;
    private PauseGame m_PauseGame;

    private void ShowHUD()
    {
        m_HUDContainer.SetActive(true);
    }

    /// <summary>
    /// Will hide all HUD elements in the Hierarchy
    /// </summary>
    private void HideHUD()
    {
        m_HUDContainer.SetActive(false);
    }

    /// <summary>
    /// Toggles the Activity of the HUD Container
    /// </summary>
    /// <param name="isPaused"></param>
    private void ToggleHUD(bool isPaused)
    {
        // Paused hides the HUD and unpaused shows it, the inverse of the pause menu's own toggle.
        m_HUDContainer.SetActive(!isPaused);
    }

    private void Awake()
    {
        m_LevelManager = FindObjectOfType<LevelManager>();
        // Both lookups must succeed, since Awake and OnDestroy dereference them unchecked.
        m_PauseGame = FindObjectOfType<PauseGame>();

        //Once the player completes the level the HUD is hidden
        m_LevelManager.onLevelCompleted += HideHUD;
        //The HUD game object will be hidde when the level is paused 
        m_PauseGame.onPauseToggled += ToggleHUD;
    }

    private void OnDestroy()
    {
        // Unsubscribes so the managers don't call back into a destroyed HUD after a scene change.
        m_LevelManager.onLevelCompleted -= HideHUD;
        m_PauseGame.onPauseToggled -= ToggleHUD;
    }
}
