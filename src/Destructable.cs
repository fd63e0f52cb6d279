using DinoFracture;
using UnityEngine;

/// <summary>
/// Something in a level that costs money when it is broken. Its cost counts toward the level's
/// maximum reward, and is charged to the LevelManager once, however many hits reach it.
/// </summary>
public class Destructable : MonoBehaviour
{
    [SerializeField]
    private int m_DamageCost;

    private bool m_IsCharged;

    public int DamageCost => m_DamageCost;

    /// <summary>
    /// Charges the cost and destroys the object whole.
    /// </summary>
    public void OnDestruct()
    {
        ChargeDamageCost();
        Destroy(gameObject);
    }

    /// <summary>
    /// Sent by FractureGeometry when the object breaks into pieces.
    /// </summary>
    private void OnFracture(OnFractureEventArgs args)
    {
        ChargeDamageCost();
    }

    private void ChargeDamageCost()
    {
        if (m_IsCharged)
        {
            return;
        }

        m_IsCharged = true;
        FindObjectOfType<LevelManager>().ChangeEnvironmentDamageCost(m_DamageCost);
    }
}
