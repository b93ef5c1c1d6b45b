/*
 * Deals its parent FlameParticles' particleDamage to any object holding EntityHealth that this
 * object's particles hit; the float is copied once in Start, so later changes to particleDamage
 * don't reach it.
 */
using UnityEngine;
using UnityEngine.Events;

public class ParticleDamage : MonoBehaviour
{
    FlameParticles flameObj;
    float damageDone;
    ParticleSystem flames;
    LayerMask player;
    LayerMask enemy;
    // Start is called before the first frame update
    void Start()
    {
        player = LayerMask.GetMask("Player");
        enemy = LayerMask.GetMask("Enemy");

        flameObj = GetComponentInParent<FlameParticles>();
        damageDone = flameObj.particleDamage;
        flames = GetComponent<ParticleSystem>();
    }

    void OnParticleCollision(GameObject other)
    {
        if (other.GetComponent<EntityHealth>() != null)
        {
            other.GetComponent<EntityHealth>().DealDamage(damageDone);
        }
    }
}
