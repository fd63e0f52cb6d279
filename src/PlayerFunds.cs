/*
 * Keeps the player's money and raises onFundsUpdated on every change. Adding and subtracting save
 * at once through SaveSystem, while a save deletion zeroes the funds and relies on ClearSave's own
 * save.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(SaveableEntity))]
public class PlayerFunds : MonoBehaviour, ISaveable
{
    public event Action onFundsUpdated;

    int m_Funds;

    public int Funds => m_Funds;

    public void AddFunds(int fundsToAdd)
    {
        m_Funds += fundsToAdd;
        onFundsUpdated?.Invoke();
        SaveSystem.Save();
    }

    public void SubtractFunds(int fundsToSubtract)
    {
        // There is no lower bound, so taking more than is held leaves a negative balance.
        m_Funds -= fundsToSubtract;
        onFundsUpdated?.Invoke();
        SaveSystem.Save();
    }

    public void ResetFunds()
    {
        m_Funds = 0;
        onFundsUpdated?.Invoke();
    }

    private void Awake()
    {
        SaveSystem.OnSaveDelete += ResetFunds;
    }

    private void OnDestroy()
    {
        SaveSystem.OnSaveDelete -= ResetFunds;
    }

    public void Save(string saveName)
    {
        ES3.Save("PlayerFunds", m_Funds, saveName);
    }

    public void Load(string saveName)
    {
        // A missing key leaves the current amount unchanged.
        if (ES3.KeyExists("PlayerFunds", saveName))
        {
            m_Funds = ES3.Load<int>("PlayerFunds", saveName);
            onFundsUpdated?.Invoke();
        }
    }
}
