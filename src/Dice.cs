/*
 * Sets and reads which face of a six-sided die points up. LevelManager calls InitialiseRotation to
 * put a chosen face on top. Physics then moves the rigidbody, and Update waits for it to fall
 * asleep, reads the top face once per rest and raises onRollFinished. Opposite faces sum to seven:
 * 6 is local up, 5 is local right and 3 is local forward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Dice : MonoBehaviour
{
    public event Action onRollFinished;

    Rigidbody m_RigidBody;
    Dictionary<int, float> m_DiceValues;
    Dictionary<int, Vector3> m_FaceValues;

    int m_SideFacingUp;
    bool m_ShouldBeInTargetArea;
    bool m_IsInTargetArea;

    bool m_IsDoneRolling;
    bool m_UpdatedDiceValue;

    public int SideFacingUp => m_SideFacingUp;
    public bool ShouldBeInTargetArea { get => m_ShouldBeInTargetArea; set => m_ShouldBeInTargetArea = value; }
    public bool IsInTargetArea { get => m_IsInTargetArea; set => m_IsInTargetArea = value; }

    /// <summary>
    /// Compares world up with each face normal, and the largest dot product is the face most nearly
    /// on top. Example: if transform.right points straight up, key 5 scores 1 and is chosen.
    /// </summary>
    private void CheckNumberFacingUp()
    {
        m_DiceValues[6] = Vector3.Dot(Vector3.up, transform.up);
        m_DiceValues[1] = Vector3.Dot(Vector3.up, -transform.up);
        m_DiceValues[5] = Vector3.Dot(Vector3.up, transform.right);
        m_DiceValues[2] = Vector3.Dot(Vector3.up, -transform.right);
        m_DiceValues[3] = Vector3.Dot(Vector3.up, transform.forward);
        m_DiceValues[4] = Vector3.Dot(Vector3.up, -transform.forward);

        float maxDotValue = Mathf.Max(m_DiceValues[1], m_DiceValues[2], m_DiceValues[3], m_DiceValues[4], m_DiceValues[5], m_DiceValues[6]);

        foreach (int key in m_DiceValues.Keys)
        {
            if (m_DiceValues[key] == maxDotValue)
            {
                m_SideFacingUp = key;
            }
        }
    }

    /// <summary>
    /// Removes the excluded faces, picks one of the rest at random and replaces the whole rotation
    /// so that face's normal points up. The returned number is what CheckNumberFacingUp would then
    /// read.
    /// </summary>
    public int InitialiseRotation(int[] excludeValues)
    {
        List<int> values = new List<int>()
        {
            1, 2, 3, 4, 5, 6
        };

        for(int i = 0; i < excludeValues.Length; i++)
        {
            values.Remove(excludeValues[i]);
        }

        // If every face is excluded, it falls back to any face from 1 to 6, because the int Range
        // upper bound is exclusive.
        if(values.Count == 0)
        {
            values.Add(UnityEngine.Random.Range(1, 7));
        }

        int chosenValue = values[UnityEngine.Random.Range(0, values.Count)];
        Vector3 chosenValueVectorNormal = m_FaceValues[chosenValue];
        transform.rotation = Quaternion.FromToRotation(chosenValueVectorNormal, Vector3.up);
        return chosenValue;
    }

    private void Awake()
    {
        m_RigidBody = GetComponent<Rigidbody>();
    }

    private void Update()
    {
        // Waking resets both flags, so the next rest reports again.
        if(m_IsDoneRolling && !m_RigidBody.IsSleeping())
        {
            m_IsDoneRolling = false;
            m_UpdatedDiceValue = false;
        }

        if(!m_IsDoneRolling && m_RigidBody.IsSleeping())
        {
            m_IsDoneRolling = true;
        }

        if (m_RigidBody.IsSleeping() && m_IsDoneRolling && !m_UpdatedDiceValue)
        {
            CheckNumberFacingUp();
            m_UpdatedDiceValue = true;
            onRollFinished?.Invoke();
        }
    }

    public Dice()
    {
        m_DiceValues = new Dictionary<int, float>();
        m_FaceValues = new Dictionary<int, Vector3>()
        {
            { 6, Vector3.up },
            { 1, Vector3.down },
            { 2, Vector3.left},
            { 5, Vector3.right },
            { 3, Vector3.forward },
            { 4, Vector3.back }
        };
    }

}
