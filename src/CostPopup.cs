using TMPro;
using UnityEngine;

/// <summary>
/// Responsible for displaying each $ cost of damages that are incurred,
/// containes reference to its CanvasGroup in order to allow for tween fade animation
/// </summary>
public class CostPopup : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI m_Cost;

    [SerializeField]
    private CanvasGroup m_CanvasGroup;

    /// <summary>
    /// Exposed so EnvironmentDamageUI can tween the popup's alpha; the text alone can't fade the
    /// whole prefab.
    /// </summary>
    public CanvasGroup CanvasGroup => m_CanvasGroup;

    /// <summary>
    /// Assigns a stirng to the cost of the damages
    /// </summary>
    /// <param name="costText"> parameter that handles assigning the correct value from LevelManager </param>
    public void ShowCost(string costText)
    {
        // Takes preformatted text, so the caller owns the currency sign and minus prefix.
        m_Cost.text = costText;
    }
}
