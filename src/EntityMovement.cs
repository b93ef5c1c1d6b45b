using UnityEngine;

public class EntityMovement : MonoBehaviour
{
    #region Variables
    // The rigidbody that moves the entity
    private Rigidbody2D rigi;

    // The speed the entity last wanted to reach, so that it stops in the given time once it lets go
    private float lastDesiredSpeed;
    #endregion

    #region Unity Functions
    private void Awake()
    {
        rigi = GetComponent<Rigidbody2D>();
    }
    #endregion

    #region Movement
    // Changes the entity's velocity toward desiredVelocity: from rest to that speed in accelerationTime while moving,
    // and from that speed to rest in decelerationTime once movementDir is zero
    public void MoveEntity(Vector3 movementDir, Vector3 desiredVelocity, float accelerationTime, float decelerationTime)
    {
        float rate;

        if (movementDir != Vector3.zero)
        {
            lastDesiredSpeed = desiredVelocity.magnitude;
            rate = lastDesiredSpeed / accelerationTime;
        }
        else
        {
            rate = lastDesiredSpeed / decelerationTime;
        }

        rigi.velocity = Vector2.MoveTowards(rigi.velocity, desiredVelocity, rate * Time.deltaTime);
    }
    #endregion
}
