using UnityEngine;

public class EntityHealth : MonoBehaviour
{
    #region Variables
    // How much damage the entity can still take before it is destroyed
    [Tooltip("The entity's health; at zero the entity is destroyed")]
    public float health = 100;
    #endregion

    #region Health
    // Lowers the entity's health and destroys the entity once nothing is left
    public void DealDamage(float damage)
    {
        health -= damage;

        if (health <= 0)
        {
            Destroy(gameObject);
        }
    }
    #endregion
}
