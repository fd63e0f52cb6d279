/*
 * Keeps the TextMeshPro label on this object showing the PlayerFunds balance, rewriting it on each
 * onFundsUpdated event.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// Responsible for displaying players bank account 
/// </summary>
public class PlayerFundsUI : MonoBehaviour
{
    private TextMeshProUGUI m_FundsText;
    private PlayerFunds m_PlayerFunds;

    private void UpdateFundsText()
    {
        m_FundsText.text = $"Funds: ${m_PlayerFunds.Funds}";
    }

    private void Awake()
    {
        m_FundsText = GetComponent<TextMeshProUGUI>();
        m_PlayerFunds = FindObjectOfType<PlayerFunds>();

        m_PlayerFunds.onFundsUpdated += UpdateFundsText;
    }

    private void Start()
    {
        // Fills the label before any funds change, so it is not left blank until the first event
        // arrives.
        UpdateFundsText();
    }

    private void OnDestroy()
    {
        m_PlayerFunds.onFundsUpdated -= UpdateFundsText;
    }
}
