using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// handles all logic for controlling, saving, and loading unlockable objects such as skins
/// </summary>
public class UnlockableManager : SerializedMonoBehaviour, ISaveable
{
    /// <summary>
    /// Helper class in order to group all materials associated to a specific skin
    /// </summary>
    [Serializable]
    public class UnlockableSkin
    {
        public Unlockables Unlockable;
        public WeaponTypes Weapon;
        public bool IsUnlocked;
        public bool IsEquipped;
        public Material WeaponMaterial;
    }

    [SerializeField]
    private List<UnlockableSkin> m_Unlockables = new List<UnlockableSkin>();

    [SerializeField]
    private Dictionary<WeaponTypes, UnlockableSkin> m_EquippedSkins = new Dictionary<WeaponTypes, UnlockableSkin>();

    public event Action onUnlock;

    public Dictionary<WeaponTypes, UnlockableSkin> EquippedSkins => m_EquippedSkins;

    /// <summary>
    /// Grants access to unlock a specific skin
    /// </summary>
    /// <param name="unlockable"></param>
    public void Unlock(Unlockables unlockable)
    {
        // Throws if the type isn't in m_Unlockables, since the lookup returns null.
        GetSkinByUnlockableType(unlockable).IsUnlocked = true;

        EquipSkin(GetSkinByUnlockableType(unlockable));

        onUnlock?.Invoke();
        // Saves after EquipSkin has already saved, so one unlock writes the save twice.
        SaveSystem.Save();
    }

    /// <summary>
    /// Gets the unlockable state of the unlockbale (is it unlocked or locked)
    /// </summary>
    /// <param name="unlockable"></param>
    /// <returns> true == Unlocked , false == locked </returns>
    public bool GetUnlockableState(Unlockables unlockable)
    {
        foreach (var item in m_Unlockables)
        {
            if (item.Unlockable == unlockable)
            {
                return item.IsUnlocked;
            }
        }
        // failsafe if the skins cannot be found 
        return false;
    }

    /// <summary>
    /// Equipps the skin to match the weapon material being used for the class
    /// </summary>
    /// <param name="unlockableSkin"></param>
    public void EquipSkin(UnlockableSkin unlockableSkin)
    {
        // Clears the equipped flag on every skin of this weapon so only the new one stays
        // equipped.
        foreach (var item in m_Unlockables)
        {
            if (unlockableSkin.Weapon == item.Weapon )
            {
                item.IsEquipped = false;
            }
        }

        // Also clears the mapped skin, which after a load may be a copy outside m_Unlockables.
        if (m_EquippedSkins.ContainsKey(unlockableSkin.Weapon))
        {
            m_EquippedSkins[unlockableSkin.Weapon].IsEquipped = false;
        }

        m_EquippedSkins[unlockableSkin.Weapon] = unlockableSkin;
        // Set after assigning, so the chosen skin ends equipped even if it was cleared in the loop
        // above.
        m_EquippedSkins[unlockableSkin.Weapon].IsEquipped = true;

        onUnlock?.Invoke();
        SaveSystem.Save();
    }

    /// <summary>
    /// Checks the equipped state of the skin the player has attempted to unlock
    /// </summary>
    /// <param name="unlockable"></param>
    public bool SkinIsEquipped(Unlockables unlockable)
    {
        foreach (var item in m_Unlockables)
        {
            if (item.Unlockable == unlockable)
            {
                return item.IsEquipped;
            }
        }

        // failsafe if the skin or state could not be found 
        return false;
    }

    /// <summary>
    /// Gets the material attached to the players weapon, there can be only one equipped per weapon 
    /// </summary>
    /// <param name="weapon"></param>
    /// <returns></returns>
    public Material GetEquippedSkin(WeaponTypes weapon)
    {
        if (m_EquippedSkins.ContainsKey(weapon))
        {
            return m_EquippedSkins[weapon].WeaponMaterial;
        }
        else
        {
            // Null means no skin equipped for this weapon; callers should keep the default
            // material.
            return null;
        }
    }

    /// <summary>
    /// Resets the skins unlockable progress by locking all skins and removing them 
    /// from the unequipped list of unlockable skins 
    /// </summary>
    public void ResetUnlockableProgress()
    {
        foreach (var item in m_Unlockables)
        {
            item.IsUnlocked = false;
            item.IsEquipped = false;
        }

        // Not saved here; the cleared state lives in memory until the next save.
        EquippedSkins.Clear();

        onUnlock?.Invoke();
    }

    /// <summary>
    /// Helper method to provide the correct identifier for the skin
    /// </summary>
    /// <param name="unlockable"></param>
    /// <returns></returns>
    public UnlockableSkin GetSkinByUnlockableType(Unlockables unlockable)
    {
        for (int i = 0; i < m_Unlockables.Count; i++)
        {
            if (m_Unlockables[i].Unlockable == unlockable)
            {
                return m_Unlockables[i];
            }
        }
        // Null for a type not in the list; callers here dereference it.
        return null;
    }

    private void Awake()
    {
        SaveSystem.OnSaveDelete += ResetUnlockableProgress;
    }

    private void OnDestroy()
    {
        SaveSystem.OnSaveDelete -= ResetUnlockableProgress;
    }

    #region ISaveable
    public void Save(string saveName)
    {
        // Both collections are saved separately, so on load the dictionary values are separate
        // objects from the list entries.
        ES3.Save("Unlockables", m_Unlockables, saveName);
        ES3.Save("EquippedSkins", m_EquippedSkins, saveName);
    }

    public void Load(string saveName)
    {
        //Perform a check for the required info in order to avoid first time load null reference and errors 
        if(ES3.KeyExists("Unlockables", saveName))
        {
            m_Unlockables = ES3.Load<List<UnlockableSkin>>("Unlockables",saveName);
        }

        if(ES3.KeyExists("EquippedSkins", saveName))
        {
            m_EquippedSkins = ES3.Load<Dictionary<WeaponTypes, UnlockableSkin>>("EquippedSkins",saveName);
        }
    }
    #endregion
}
