using UnityEngine;

public class PlayerInventory : MonoBehaviour
{
    // Current amount of each type of ammo the player is carrying
    public uint assaultAmmo = 100;
    public uint smgAmmo;
    public uint shotgunAmmo;

    // Reference to the current weapons being held by the player
    public WeaponInterface primaryWeaponInterface;
    public WeaponInterface secondaryWeaponInterface;
    
    // Adds a set amount of a given ammo type
    public void Restock(uint amount, AmmoDefinition.AmmoType ammoType)
    {
        switch (ammoType)
        {
            case AmmoDefinition.AmmoType.Assault:
                assaultAmmo += amount;
                break;

            case AmmoDefinition.AmmoType.SMG:
                smgAmmo += amount;
                break;

            case AmmoDefinition.AmmoType.Shotgun:
                shotgunAmmo += amount;
                break;   
        }
    }

    // Subtracts 1 from the specified ammo type in the inventory
    public void DecrementAmmo(WeaponDefinition.AmmoType ammoType)
    {
        switch (ammoType)
        {
            // Subtract 1 from the corresponding ammoType
            case WeaponDefinition.AmmoType.Assault:
                assaultAmmo -= 1;
                break;

            // Subtract 1 from the corresponding ammoType
            case WeaponDefinition.AmmoType.SMG:
                smgAmmo -= 1;
                break;

            // Subtract 1 from the corresponding ammoType
            case WeaponDefinition.AmmoType.Shotgun:
                shotgunAmmo -= 1;
                break;
        }
    }
}
