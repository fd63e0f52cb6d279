/*
 * Builds the level's goal sentence once, on Awake, from LevelManager settings: either a target
 * value worded by dice count, or a list of specific values joined into a sentence. The target-area
 * clause is then appended when the level has one.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// Responsible for setting the target UI on the HUD 
/// Responsible for setting specific value based on Level Manager values
/// </summary>
public class TargetUI : MonoBehaviour
{
    private TextMeshProUGUI m_GoalText;
    private LevelManager m_LevelManager;

    private void Awake()
    {
        m_GoalText = GetComponent<TextMeshProUGUI>();
        m_LevelManager = FindObjectOfType<LevelManager>();

        if (!m_LevelManager.UseSpecificValues)
        {
            // If DiceInLevel is below 1, neither branch runs and the label keeps whatever text it
            // already had.
            if (m_LevelManager.DiceInLevel == 1)
            {
                m_GoalText.text = $"Roll a {m_LevelManager.TargetValue}";
            }
            else if (m_LevelManager.DiceInLevel >= 2)
            {
                m_GoalText.text = $"Get a combined score of {m_LevelManager.TargetValue}";
            }
        }
        else
        {
            //sets text when two dice are used 
            m_GoalText.text = "Roll a ";
            // An empty SpecificValues list falls through to the loop below, which adds nothing and
            // leaves just "Roll a ".
            if (m_LevelManager.SpecificValues.Count == 1)
            {
                m_GoalText.text += $"{m_LevelManager.SpecificValues[0]}";
            }
            else if (m_LevelManager.SpecificValues.Count == 2)
            {
                m_GoalText.text += $"{m_LevelManager.SpecificValues[0]} and a {m_LevelManager.SpecificValues[1]}";
            }
            else
            {
                //sets text when three or more dice are used 
                for (int i = 0; i < m_LevelManager.SpecificValues.Count; i++)
                {
                    // For values 2, 4, 6 the loop yields "Roll a 2, 4 and a 6"; middle items carry
                    // a trailing space that separates them from the final "and".
                    if (i == 0)
                    {
                        m_GoalText.text += $"{m_LevelManager.SpecificValues[i]}";
                    }
                    else if (i + 1 < m_LevelManager.SpecificValues.Count)
                    {
                        m_GoalText.text += $", {m_LevelManager.SpecificValues[i]} ";
                    }
                    else
                    {
                        m_GoalText.text += $"and a {m_LevelManager.SpecificValues[i]}";
                    }
                }
            }
        }

        if (m_LevelManager.HasTargetArea)
        {
            m_GoalText.text += " in the target area";
        }
    }
}
