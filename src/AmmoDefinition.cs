using UnityEngine;

[CreateAssetMenu]
public class AmmoDefinition : ScriptableObject
{
    // The kinds of ammo that can be picked up
    public enum AmmoType
    {
        Assault,
        SMG,
        Shotgun
    }
}
