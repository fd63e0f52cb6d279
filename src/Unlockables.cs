/// <summary>
/// Twelve values, each pairing one of four tiers with a bat, shotgun or rocket launcher.
/// </summary>
public enum Unlockables
{
    Bronze_Bat,
    Bronze_Shotgun,
    Bronze_Rocket_Launcher,

    Silver_Bat,
    Silver_Shotgun,
    Silver_Rocket_Launcher,

    Golden_Bat,
    Golden_Shotgun,
    Golden_Rocket_Launcher,

    Diamond_Bat,
    Diamond_Shotgun,
    Diamond_RocketLauncher
    
}
