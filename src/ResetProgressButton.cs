using System;
using UnityEngine;

/// <summary>
/// Responsible for handling clears of save file to destroy player progress
/// </summary>
public class ResetProgressButton : MonoBehaviour
{
    private PlayerFunds m_PlayerFunds;

    private UnlockableManager m_UnlockableManager;

    public event Action OnResetProgress;

    public void ResetProgress()
    {
        // Deletes the save first, then tells listeners, so they react to an already empty save.
        SaveSystem.ClearSave();
             
        OnResetProgress?.Invoke();
    }

    private void Awake()
    {
        m_PlayerFunds = FindObjectOfType<PlayerFunds>();
        m_UnlockableManager = FindObjectOfType<UnlockableManager>();
    }

}
