/*
 * Stores booleans in PlayerPrefs as ints, while PlayerPrefStrings holds the key names for volumes,
 * funds and weapon unlocks.
 */
using UnityEngine;

public class PlayerPrefsExtension : MonoBehaviour
{

    public static void SetBool(string key, bool state)
    {
        PlayerPrefs.SetInt(key, state ? 1 : 0);
    }

    public static bool GetBool(string key)
    {
        // Only a stored 1 reads as true, and a missing key reads as 0, which gives false.
        if (PlayerPrefs.GetInt(key) == 1)
            return true;

        return false;
    }

}

public class PlayerPrefStrings
{
    public const string MASTER_VOLUME = "Master Volume";
    public const string MUSIC_VOLUME = "Music Volume";
    public const string SOUND_EFFECTS_VOLUME = "Sound Effects Volume";
    public const string AMBIENCE_VOLUME = "Ambience Volume";

    public const string PLAYER_FUNDS = "Player Funds";

    public const string GOLDEN_BAT_UNLOCKED = "Golden Bat Unlocked";
    public const string GOLDEN_SHOTGUN_UNLOCKED = "Golden Shotgun Unlocked";
    public const string GOLDEN_ROCKET_LAUNCHER_UNLOCKED = "Golden Rocket Launcher Unlocked";
}
