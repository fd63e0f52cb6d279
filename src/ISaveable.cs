/*
 * Contract for components that write and read their state under a named save.
 */
using UnityEngine;

public interface ISaveable
{
    void Save(string saveName);
    void Load(string saveName);
}
