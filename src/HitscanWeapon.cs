using UnityEngine;

// A weapon whose shots hit the first collider along the aim at once
public class HitscanWeapon : WeaponInterface
{
    #region Variables
    // The ammo type, damage and fire rate of this weapon
    [SerializeField]
    private WeaponDefinition weaponDefinition;

    // The layers that the shots can hit
    [SerializeField]
    private LayerMask hitMask;

    // The earliest time the next shot of the current burst can be fired
    private float nextShotTime;
    #endregion

    #region Shooting
    // Fires a shot if the time between shots has passed and the shooter has a round left
    public override void StartShooting(Vector2 aimDirection, GameObject shooter)
    {
        PlayerInventory inventory = shooter.GetComponent<PlayerInventory>();

        if (Time.time < nextShotTime || AmmoLeft(inventory) == 0)
            return;

        inventory.DecrementAmmo(weaponDefinition.ammoType);
        nextShotTime = Time.time + weaponDefinition.timeBetweenShots;

        RaycastHit2D hit = Physics2D.Raycast(shooter.transform.position, aimDirection, Mathf.Infinity, hitMask);
        if (hit && hit.collider.GetComponent<EntityHealth>() != null)
        {
            hit.collider.GetComponent<EntityHealth>().DealDamage(weaponDefinition.damage);
        }
    }

    // Ends the burst, so that the next press fires at once
    public override void StopShooting()
    {
        nextShotTime = 0;
    }

    // The rounds of this weapon's ammo type the inventory holds
    private uint AmmoLeft(PlayerInventory inventory)
    {
        switch (weaponDefinition.ammoType)
        {
            case WeaponDefinition.AmmoType.SMG:
                return inventory.smgAmmo;
            case WeaponDefinition.AmmoType.Shotgun:
                return inventory.shotgunAmmo;
            default:
                return inventory.assaultAmmo;
        }
    }
    #endregion
}
