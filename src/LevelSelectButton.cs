/*
 * Drives one level-select button. It shows "Level N", can be clicked only while UnlockedLevelsList
 * contains its index, and loads that build index through LevelLoader.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectButton : MonoBehaviour
{
    [SerializeField]
    private Button m_LevelButton;

    [SerializeField]
    private TextMeshProUGUI m_LevelText;

    [SerializeField]
    private int m_LevelIndex = 1;

    LevelLoader m_LevelLoader;

    bool m_LevelUnlocked;

    /// <summary>
    /// Replaces the click listener on every call, so a refreshed button still loads its level once
    /// per click.
    /// </summary>
    public void UpdateButtonState()
    {
        m_LevelUnlocked = UnlockedLevels.UnlockedLevelsList.Contains(m_LevelIndex);

        m_LevelText.text = $"Level {m_LevelIndex}";
        m_LevelButton.interactable = m_LevelUnlocked;
        m_LevelButton.onClick.RemoveAllListeners();
        m_LevelButton.onClick.AddListener(() => 
        {
            m_LevelLoader.LoadSpecificLevel(m_LevelIndex);
        });
    }

    public void ResetLevelUnlockState()
    {
        // UpdateButtonState replaces this false at once, so the result follows whatever
        // UnlockedLevelsList holds at call time.
        m_LevelUnlocked = false;
        UpdateButtonState();
    }

    private void Awake()
    {
        // These lookups replace any button or text assigned in the inspector.
        m_LevelButton = GetComponent<Button>();
        m_LevelText = GetComponentInChildren<TextMeshProUGUI>();
        m_LevelLoader = FindObjectOfType<LevelLoader>();

        UpdateButtonState();
    }

}
