using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    #region Variables

    // Reference to other components
    private EntityMovement entityMovement;
    private PlayerInputController playerInput;
    private Rigidbody2D playerRigi;

    // Determines if the player can move right now (enabled/disabled by dialouge boxes)
    private bool canMove = true;


    // Given these variables, the player will have a set amount of time to accelerate and deccelerate
    [SerializeField][Tooltip("After movementDir is not (0,0), how long until the player's speed is equal to movementSpeed")]
    private float accelerationTime = 0.2f;
    [SerializeField][Tooltip("After movementDir is (0,0), how long until the player's speed is equal to (0,0)")]
    private float decelerationTime = 0.3f;

    // Stores how fast the player will be moving, defined off of in the Movement functiont
    [SerializeField][Tooltip("The player's current base speed")]
    private BuffableFloat baseMovementSpeed;
    private float currentMovementSpeed;

    #endregion

    #region Unity Functions
    private void Start()
    {
        // The necessary components needed to be assigned
        playerRigi = GetComponent<Rigidbody2D>();
        playerInput = GetComponent<PlayerInputController>();
        entityMovement = GetComponent<EntityMovement>();

        // Grab our base movement speed
        currentMovementSpeed = baseMovementSpeed.Get();
    }

    void Update()
    {
        if (canMove)
            MovePlayer();
    }
    #endregion

    #region Movement
    private void MovePlayer()
    {
        // Get our direction and calculate our velocity
        Vector3 movementDir = playerInput.movementDir.normalized;
        Vector3 desiredVelocity = movementDir * currentMovementSpeed;

        // Move the entity 
        entityMovement.MoveEntity(movementDir, desiredVelocity, accelerationTime, decelerationTime);
    }

    // Grabs the default movement speed and applies it
    public void ApplyDefaultMovementSpeed()
    {
        currentMovementSpeed = baseMovementSpeed.Get();
    }
    #endregion

    #region Getters and Setters
    // Allows the player to move again
    public void EnableMovement()
    {
        canMove = true;
    }

    // Doesnt allow the player to move and completely stops them from moving
    public void DisableMovement()
    {
        canMove = false;
        playerRigi.velocity = Vector2.zero;
    }
    #endregion
}
