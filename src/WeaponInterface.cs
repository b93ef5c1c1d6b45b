using UnityEngine;

// The base class of every weapon the player can hold
public abstract class WeaponInterface : MonoBehaviour
{
    // Called every frame the player shoots, with the direction being aimed and who is shooting
    public abstract void StartShooting(Vector2 aimDirection, GameObject shooter);

    // Called once the player lets go of the trigger
    public abstract void StopShooting();
}
