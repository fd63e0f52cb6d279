/*
 * Keeps unlocked level numbers in one static list shared by all instances and persists it through
 * ES3 under a fixed key.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SaveableEntity))]
public class UnlockedLevels : MonoBehaviour, ISaveable
{
    public static List<int> UnlockedLevelsList = new List<int>();

    public static void ClearUnlockedLevels()
    {
        UnlockedLevelsList.Clear();
    }

    public void Load(string saveName)
    {
        // Without a stored key the list keeps its current contents.
        if (ES3.KeyExists("UnlockedLevelsList", saveName))
        {
            UnlockedLevelsList = ES3.Load<List<int>>("UnlockedLevelsList", saveName);
        }
    }

    public void Save(string saveName)
    {
        ES3.Save<List<int>>("UnlockedLevelsList", UnlockedLevelsList, saveName);
    }
}
