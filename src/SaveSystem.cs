/*
 * Saves and loads every SaveableEntity in the loaded scenes to one ES3 file under
 * persistentDataPath. Load does nothing when that file is absent.
 */
using System;
using UnityEngine;

public class SaveSystem : MonoBehaviour
{
    public const string SaveName = "Save";

    public static event Action OnSaveDelete;

    public static void Save()
    {
        SaveableEntity[] saveables = FindObjectsOfType<SaveableEntity>();

        foreach(SaveableEntity entity in saveables)
        {
            entity.Save(Application.persistentDataPath + "/" + SaveName + ".es3");
        }
    }

    public static void Load() 
    {
        if (!ES3.FileExists(Application.persistentDataPath + "/" + SaveName + ".es3"))
        {
            return;
        }

        SaveableEntity[] saveables = FindObjectsOfType<SaveableEntity>();

        foreach (SaveableEntity entity in saveables)
        {
            entity.Load(Application.persistentDataPath + "/" + SaveName + ".es3");
        }
    }

    public static void ClearSave()
    {
        // Listeners reset their state first, and the save then overwrites the file with those
        // reset values.
        OnSaveDelete?.Invoke();
        Save();
    }
}
