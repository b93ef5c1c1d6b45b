using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

public class PlayerTests
{
    public PlayerTests()
    {
        scene = Play.Start();
        player = scene.player.transform;
        body = scene.player.GetComponent<Rigidbody2D>();
        aiming = scene.player.GetComponent<PlayerAimingAndShooting>();
        inventory = scene.player.GetComponent<PlayerInventory>();
    }

    readonly ExampleScene scene;
    readonly Transform player;
    readonly Rigidbody2D body;
    readonly PlayerAimingAndShooting aiming;
    readonly PlayerInventory inventory;

    // An enemy 1.5 units right of the player, with nothing between them, and the reticle beyond it
    EntityHealth EnemyOnTheRight()
    {
        Tilemap walls = scene.levelGenerator.GrabWallTilemap();
        walls.SetTile(new Vector3Int(Mathf.FloorToInt(player.position.x) + 1, Mathf.FloorToInt(player.position.y), 0), null);
        EntityHealth enemy = Object.Instantiate(scene.smallEnemyPrefab, player.position + new Vector3(1.5f, 0, 0), Quaternion.identity).GetComponent<EntityHealth>();
        enemy.health = 1000;
        scene.reticle.transform.position = player.position + new Vector3(3, 0, 0);
        return enemy;
    }

    [Fact]
    public void PlayerAcceleratesToItsBaseSpeedInAccelerationTimeAndStopsInDecelerationTime()
    {
        Vector3 start = player.position;
        Input.SetAxis("Horizontal", 1);
        Play.Run(6);
        Assert.InRange(body.velocity.x, 0.1f, 4.9f);
        Play.Run(6);
        Assert.InRange(body.velocity.x, 0.1f, 4.9f);
        Play.Run(1);
        Assert.Equal(new Vector2(5, 0), body.velocity);
        Assert.True(player.position.x > start.x);

        Input.SetAxis("Vertical", 1);
        Play.Run(20);
        Assert.Equal(5, body.velocity.magnitude, 3);
        Assert.Equal(body.velocity.x, body.velocity.y, 3);

        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 0);
        Play.Run(18);
        Assert.True(body.velocity.magnitude > 0.1f);
        Play.Run(2);
        Assert.Equal(Vector2.zero, body.velocity);
    }

    [Fact]
    public void DisabledMovementStopsThePlayerAtOnceUntilEnabled()
    {
        PlayerMovement movement = scene.player.GetComponent<PlayerMovement>();
        Input.SetAxis("Horizontal", 1);
        Play.Run(5);

        movement.DisableMovement();
        Assert.Equal(Vector2.zero, body.velocity);
        Vector3 stopped = player.position;
        Play.Run(10);
        Assert.Equal(stopped, player.position);

        movement.EnableMovement();
        Play.Run(5);
        Assert.True(player.position.x > stopped.x);
    }

    [Fact]
    public void ReticleStaysInViewAndTheAimLineRunsToTheFirstEnemyWhileAiming()
    {
        Camera view = Camera.main;
        Transform weapon = scene.weapon.transform;
        var playerSprite = (SpriteRenderer)ExampleScene.Get(aiming, "playerView");
        Input.SetAxis("Mouse X", -100000);
        Play.Run(2);
        Assert.Equal(0.01f, view.WorldToViewportPoint(scene.reticle.transform.position).x, 3);
        Assert.True(weapon.localScale.y < 0 && playerSprite.flipX);
        Input.SetAxis("Mouse X", 100000);
        Input.SetAxis("Mouse Y", 100000);
        Play.Run(2);
        Vector3 inView = view.WorldToViewportPoint(scene.reticle.transform.position);
        Assert.Equal((0.99f, 0.99f), ((float)System.Math.Round(inView.x, 3), (float)System.Math.Round(inView.y, 3)));
        Assert.True(weapon.localScale.y > 0 && !playerSprite.flipX);
        Vector3 toReticle = scene.reticle.transform.position - player.position;
        Assert.Equal(Mathf.Atan2(toReticle.y, toReticle.x) * Mathf.Rad2Deg, weapon.rotation.eulerAngles.z, 2);

        Input.SetAxis("Mouse X", 0);
        Input.SetAxis("Mouse Y", 0);
        EnemyOnTheRight();
        var line = (LineRenderer)ExampleScene.Get(aiming, "_AimLineRenderer");
        int started = 0, stopped = 0;
        aiming.events.OnStartAiming.AddListener(() => started++);
        aiming.events.OnStopAiming.AddListener(() => stopped++);
        Input.SetButton("Fire2", true);
        Play.Run(2);
        Assert.Equal(1, started);
        Assert.Equal(player.position + new Vector3(0.35f, 0, 0), line.GetPosition(0));
        Assert.Equal(player.position + new Vector3(1.2f, 0, 0), line.GetPosition(1));

        Input.SetButton("Fire2", false);
        Play.Run(1);
        Assert.Equal(1, stopped);
        Assert.Equal(player.position, line.GetPosition(1));

        aiming.DisableAimingAndShooting();
        Input.SetButton("Fire2", true);
        Play.Run(2);
        Assert.Equal(1, started);
        aiming.EnableAimingAndShooting();
        Play.Run(1);
        Assert.Equal(2, started);
    }

    [Fact]
    public void HeldTriggerFiresOncePerTimeBetweenShotsUsingTheWeaponsAmmo()
    {
        EntityHealth enemy = EnemyOnTheRight();
        float health = enemy.health;
        Input.SetButton("Fire1", true);
        Play.Run(32);
        Assert.Equal(100u, inventory.assaultAmmo);

        Input.SetButton("Fire2", true);
        Play.Run(56);
        Assert.Equal(96u, inventory.assaultAmmo);
        Assert.Equal(health - 40, enemy.health);

        Input.SetButton("Fire1", false);
        Play.Run(1);
        Input.SetButton("Fire1", true);
        Play.Run(1);
        Assert.Equal(95u, inventory.assaultAmmo);

        GameObject smg = Object.Instantiate(scene.weapon, player);
        WeaponDefinition smgDefinition = ScriptableObject.CreateInstance<WeaponDefinition>();
        smgDefinition.ammoType = WeaponDefinition.AmmoType.SMG;
        ExampleScene.Set(smg.GetComponent<HitscanWeapon>(), "weaponDefinition", smgDefinition);
        inventory.smgAmmo = 10;
        aiming.UpdateCurrentWeapon(smg);
        aiming.UpdateCurrentWeaponInterface(smg);
        Play.Run(16);
        Assert.Equal((95u, 9u), (inventory.assaultAmmo, inventory.smgAmmo));
    }

    [Fact]
    public void WeaponWithoutRoundsLeftDoesNotFire()
    {
        EntityHealth enemy = EnemyOnTheRight();
        float health = enemy.health;
        inventory.assaultAmmo = 0;
        Input.SetButton("Fire2", true);
        Input.SetButton("Fire1", true);
        Play.Run(32);
        Assert.Equal(0u, inventory.assaultAmmo);
        Assert.Equal(health, enemy.health);
    }

    [Fact]
    public void PlayerWithoutAWeaponCanPressAndReleaseFire()
    {
        ExampleScene unarmed = Play.Start(s => ExampleScene.Set(s.player.GetComponent<PlayerAimingAndShooting>(), "currentWeapon", null));
        Input.SetButton("Fire2", true);
        Input.SetButton("Fire1", true);
        Play.Run(2);
        Input.SetButton("Fire1", false);
        Play.Run(1);
        Assert.Equal(100u, unarmed.player.GetComponent<PlayerInventory>().assaultAmmo);
    }

    [Fact]
    public void RestockAndDecrementAmmoChangeOnlyTheNamedType()
    {
        inventory.Restock(30, AmmoDefinition.AmmoType.SMG);
        Assert.Equal((100u, 30u, 0u), (inventory.assaultAmmo, inventory.smgAmmo, inventory.shotgunAmmo));
        inventory.Restock(2, AmmoDefinition.AmmoType.Shotgun);
        inventory.DecrementAmmo(WeaponDefinition.AmmoType.Shotgun);
        Assert.Equal((100u, 30u, 1u), (inventory.assaultAmmo, inventory.smgAmmo, inventory.shotgunAmmo));
    }
}
