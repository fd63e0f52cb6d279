using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles enabling and disabling the level select panel in main menu
/// </summary>
public class LevelSelectPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Panel;

    [SerializeField]
    private List<LevelSelectButton> m_LevelSelectButtons;

    /// <summary>
    /// Allows the player to reset the level unlock states 
    /// </summary>
    public void ResetLevelUnlockStates()
    {
        UnlockedLevels.ClearUnlockedLevels();

        foreach (LevelSelectButton levelSelectButton in m_LevelSelectButtons)
        {
            levelSelectButton.UpdateButtonState();
        }
    }

    private void Awake()
    {
        // Appends to the serialized list, so buttons also assigned in the Inspector can appear
        // twice and be updated twice.
        foreach (LevelSelectButton levelSelectButton in GetComponentsInChildren<LevelSelectButton>())
        {
            m_LevelSelectButtons.Add(levelSelectButton);
        }

        // A static event, so the handler must be removed in OnDestroy or a destroyed panel would
        // still be called.
        SaveSystem.OnSaveDelete += ResetLevelUnlockStates;
    }

    private void Start()
    {
        // Hidden in Start so children finish Awake and collect their buttons while the panel is
        // still active.
        m_Panel.SetActive(false);
    }

    private void OnDestroy()
    {
        SaveSystem.OnSaveDelete -= ResetLevelUnlockStates;
    }
}
