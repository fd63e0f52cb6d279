/// <summary>
/// Four weapon kinds; Weapon uses one to ask UnlockableManager for its equipped skin.
/// </summary>
public enum WeaponTypes
{
    Finger,
    Bat,
    Shotgun,
    RPG

}
