using UnityEngine;

[CreateAssetMenu]
public class WeaponDefinition : ScriptableObject
{
    // The ammo the weapon takes from the player's inventory
    public AmmoType ammoType;

    [Tooltip("Damage dealt to what a shot hits")]
    public float damage = 10;

    [Tooltip("Seconds between two shots while the trigger is held")]
    public float timeBetweenShots = 0.25f;

    public enum AmmoType
    {
        Assault,
        SMG,
        Shotgun
    }
}
