/*
 * Passes each Save or Load call, with SaveSystem's file path, to every ISaveable component on the
 * same GameObject.
 */
using UnityEngine;

public class SaveableEntity : MonoBehaviour
{
    public void Save(string saveName)
    {
        ISaveable[] saveableComponents = GetComponents<ISaveable>();

        foreach (ISaveable saveable in saveableComponents)
        {
            saveable.Save(saveName);
        }
    }

    public void Load(string saveName)
    {
        ISaveable[] saveableComponents = GetComponents<ISaveable>();

        foreach (ISaveable saveable in saveableComponents)
        {
            saveable.Load(saveName);
        }
    }

}
