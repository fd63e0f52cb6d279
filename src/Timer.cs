using TMPro;
using UnityEngine;

/// <summary>
/// Responsible for displaying the time it takes for the player to reach the endpoint
/// </summary>
public class Timer : MonoBehaviour
{
    private float m_Seconds;
    private float m_Minutes;

    private TextMeshProUGUI m_TimerText;

    private void Awake()
    {
        m_TimerText = GetComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// Updates the timer logic
    /// </summary>
    private void UpdateTimer()
    {
        m_Seconds += Time.deltaTime;

        // Rolls over at 60 and resets to 0, dropping the fraction of a second past 60.
        if (m_Seconds >= 60)
        {
            m_Minutes++;
            m_Seconds = 0;
        }

        // Whole seconds padded to two digits, e.g. 5.3 s and 5.9 s show as 05.
        m_TimerText.text = $"{m_Minutes}:{(int)m_Seconds:00}";
    }

    private void Update()
    {
        UpdateTimer();
    }
}
