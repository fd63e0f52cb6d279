using UnityEngine;
using TMPro;
using DG.Tweening;

/// <summary>
/// Resposnible for instantiating the cost $ events on the HUD
/// These cost values are the result of damaging objects
/// </summary>
public class EnvironmentDamageUI : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI m_DamageCost;

    [SerializeField]
    private CostPopup m_CostPopupPrefab;

    [Tooltip("The position the damage cost instatiates at before animating in present HUD" +
        "so that it animates to the accumulated damage cost text")]
    [SerializeField]
    private Transform m_CostPopupSpawnPosition;

    [Tooltip("The position the damage cost should animate to, this should match the position of the damage cost text")]
    [SerializeField]
    private Transform m_CostPopupEndPosition;

    private LevelManager m_LevelManager;

    /// <summary>
    /// This functions handles the creation and placement of the damage Cost prefabs
    /// </summary>
    /// <param name="addedDamageCost"> The value of the object Damage cost that is animated onto the page </param>
    /// <param name="totalDamageCost"> Handles updating the total cost in the HUD based on the value of all damaged objects </param>
    private void UpdateDamageCost(float addedDamageCost, float totalDamageCost)
    {
        // Parented under this object so the popup lives on the HUD canvas and goes away with it.
        CostPopup costPopupInstance = Instantiate(m_CostPopupPrefab, transform);
        costPopupInstance.transform.position = m_CostPopupSpawnPosition.position;
        costPopupInstance.ShowCost($"- ${addedDamageCost}");

        // The total is drawn as soon as the popup spawns, not when it lands, so the two can
        // briefly disagree.
        m_DamageCost.text = $"Damages: $ {totalDamageCost}";

        Sequence costSequence = DOTween.Sequence();
        // Move and fade share 1.5 seconds, so the popup is fully transparent when it reaches the
        // total text.
        costSequence.Append(costPopupInstance.transform.DOMove(m_CostPopupEndPosition.position, 1.5f))
            .Join(costPopupInstance.CanvasGroup.DOFade(0, 1.5f))
            .AppendCallback(() =>
        {
            // Each damage event makes a new instance, so each must be destroyed here or popups
            // pile up under the HUD.
            Destroy(costPopupInstance.gameObject);
        });
    }

    private void Awake()
    {
        // Assumes exactly one LevelManager in the scene; without one this throws and no costs are
        // shown.
        m_LevelManager = FindObjectOfType<LevelManager>();

        //Subscribes the UpdateDamageCost to the LevelManager event
        m_LevelManager.onEnvironmentDamaged += UpdateDamageCost;
    }
}
