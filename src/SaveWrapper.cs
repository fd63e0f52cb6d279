/*
 * Loads saved data into every saveable object when this component awakes.
 */
using UnityEngine;

public class SaveWrapper : MonoBehaviour
{
    private void Awake()
    {
        SaveSystem.Load();
    }
}
