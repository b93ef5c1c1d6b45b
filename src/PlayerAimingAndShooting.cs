using UnityEngine;
using UnityEngine.Events;

public class PlayerAimingAndShooting : MonoBehaviour
{
    #region Variables

    // Reference to player input
    private PlayerInputController playerInput;

    // The player sprite than can rotate
    [SerializeField]
    private SpriteRenderer playerView;

    // Has reference to the weapon the player currently has
    [SerializeField]
    private GameObject currentWeapon;

    // Has reference to inherited class of currentWeapon so we can access its class variables and methods
    private WeaponInterface currentWeaponInterface;

    // Referecne to Reticle GameObject (The object containing the reticle sprite)
    [SerializeField]
    private GameObject _Reticle;

    // Reference to the aim line renderer that shows our aim line (when player aims)
    [SerializeField]
    private LineRenderer _AimLineRenderer;

    // The layers that the aim line of the player will collide with
    [SerializeField]
    private LayerMask aimCollisionMask;

    // Determines how fast the player can rotate themself
    [SerializeField]
    private float mouseAimSensitivity = 1;

    [SerializeField]
    private float aimRotateSpeed = 1.2f;

    // Determines if the player is required to aim before shooting
    [SerializeField]
    private bool needToAim;

    /// <summary>
    /// When false, Update skips aiming and shooting input entirely.
    /// </summary>
    private bool canAimAndShoot = true;

    // Has the vectors of how the player should be looking and the final aim direction
    private Vector2 finalLookDirection, currentAimDirection;

    // Has bools to keep track of if the player was aiming and shooting the last frame (Only one can be true at one time)
    private bool aimingLastFrame = false;
    private bool shootingLastFrame = false;

    // Determines if the weapon is currently facing right
    private bool weaponFacingRight = true;

    // Has a list of UnityEvents that can be assigned to different actions while aiming
    public AimingEvents events;
    #endregion

    #region CodeSpecificStructs
    // While really basic, this is a good way of storing UnityEvents that can be assigned to other actions
    [System.Serializable]
    public struct AimingEvents
    {
        public UnityEvent OnStartAiming, OnStopAiming;
    }
    #endregion

    #region Unity Functions
    private void Start()
    {
        // Lock and hide the cursor
        Cursor.lockState = CursorLockMode.Locked;
        // With the cursor locked, only mouse delta moves the reticle.
        Cursor.visible = false;

        // Get access playerInputController on player and determine what current weapon we are using if we are using a weapon 
        // (right now we don't actually have to use a weapon, level design decision,
        //         but if we do in the future, we can easily change the weapon the player is using or one of its stats)
        playerInput = GetComponent<PlayerInputController>();
        // The interface is only fetched here or through UpdateCurrentWeaponInterface;
        // UpdateCurrentWeapon alone leaves it unchanged.
        if (currentWeapon != null)
            UpdateCurrentWeaponInterface(currentWeapon);

        // Reset the aim line
        ResetAimLine();
    }

    private void Update()
    {
        // Determine the position of our reticle and a few other variables
        DetermineCrosshairPosition();
        // Direction is computed after the reticle moves and before the weapon is placed, so both
        // use this frame's reticle.
        DetermineAimDirection();

        // If we are using a weapon, then move it too
        if (currentWeapon != null)
            SetWeaponPosition();

        // If we currently have the capabilty of aiming and shooting, do those things
        if (canAimAndShoot)
        {
            // If we only aim to shoot, then determine if we should be aiming
            if (needToAim)
                DetermineIfAiming();

            // Since we are either always aiming OR we are aiming, determine how we are shooting
            Shooting();
        }
    }
    #endregion

    #region Aiming and Movement
    private void DetermineCrosshairPosition()
    {
        // Whenever the player is actually moving the player's mouse
        if (playerInput.mouseDelta != Vector2.zero)
        {
            //the position of the crosshair determining the desired direction for the player to face 
            //(unscaled time so the reticle still moves while paused)
            Vector2 _tempReticle = _Reticle.transform.position + ((Vector3)playerInput.mouseDelta * Time.unscaledDeltaTime * mouseAimSensitivity);

            _Reticle.transform.position = _tempReticle;
        }

        //Now that we are not getting any change in reticle position from mouse, now we clamp the position onto screen
        Vector3 _scrPoint = Camera.main.WorldToViewportPoint(_Reticle.transform.position);
        _scrPoint.x = Mathf.Clamp(_scrPoint.x, .01f, .99f);
        _scrPoint.y = Mathf.Clamp(_scrPoint.y, .01f, .99f);
        _Reticle.transform.position = Camera.main.ViewportToWorldPoint(_scrPoint);
    }

    private void DetermineAimDirection()
    {
        //the player should look at where the reticle is pointing
        currentAimDirection = (_Reticle.transform.position - transform.position).normalized;
    }

    private void SetWeaponPosition()
    {
        // Calculate how where our weapon should be positioned and look based on where we want to aim
        Quaternion newRotation = Quaternion.Euler(0, 0, Mathf.Atan2(currentAimDirection.y, currentAimDirection.x) * Mathf.Rad2Deg);
        currentWeapon.transform.rotation = newRotation;

        // Get access to the Rotation's z access because that will tell us which way our sprite should be facing (Left v. Right)
        float zRot = currentWeapon.transform.rotation.eulerAngles.z;

        // If our weapon is looking to the left and is facing right (meaning our rotation is flipped), then flip our rotation of our weapon's sprite
        if (zRot > 90 && zRot < 270 && weaponFacingRight)
        {
            Vector3 theScale = currentWeapon.transform.localScale;
            theScale.y *= -1;
            currentWeapon.transform.localScale = theScale;
            playerView.flipX = true;

            weaponFacingRight = false;
        }
        // Else if our weapon is looking to the right and is NOT facing right (meaning our rotation is NOT flipped), 
        // then un-flip our rotation of our weapon's sprite
        else if ((zRot <= 90 || zRot >= 270) && !weaponFacingRight)
        {
            Vector3 theScale = currentWeapon.transform.localScale;
            theScale.y *= -1;
            currentWeapon.transform.localScale = theScale;
            playerView.flipX = false;

            weaponFacingRight = true;
        }

        // Calculate where the weapon should be to make sure it looks like its properly being held
        currentWeapon.transform.position = transform.position + ((Vector3)currentAimDirection * .25f);
    }


    private void DetermineIfAiming()
    {
        // If the player is actually aiming
        if (playerInput.aimInput)
        {
            // Create a raycast from our player to however far it should go
            RaycastHit2D hit = Physics2D.Raycast(transform.position, currentAimDirection, Mathf.Infinity, aimCollisionMask);
            // If the raycast hit something, show our aiming line and make it appear between the 2 points
            if (hit)
            {
                // The line starts 0.35 units out, beyond the weapon's 0.25 offset, so it begins
                // past the weapon. If the ray hits nothing, the line keeps its previous endpoints.
                var lineStartPoint = (Vector2)(transform.position + ((Vector3)currentAimDirection * .35f));
                _AimLineRenderer.SetPosition(0, lineStartPoint);
                _AimLineRenderer.SetPosition(1, hit.point);
            }

            // Trigger any On Start Aiming events
            if (!aimingLastFrame)
            {
                events.OnStartAiming.Invoke();
                aimingLastFrame = true;
            }
        }
        // Else if the player was aiming in the last frame but isnt aiming in this frame, then empty our aimline and trigger all On Stop Aiming events
        else if (aimingLastFrame)
        {
            aimingLastFrame = false;
            ResetAimLine();
            events.OnStopAiming.Invoke();
        }
    }

    private void Shooting()
    {
        // If the player is shooting in this frame
        if (playerInput.fireInput)
        {
            // Check if the player needs to be aiming in order to shoot
            if ((playerInput.aimInput && needToAim) || !needToAim)
            {
                // Track that we were shooting last frame (used to know when we can empty ammo clip)
                shootingLastFrame = true;

                // Call the StartShooting() method allocated in our weapon class, giving it all the info it needs to properly create bullets 
                // in the direction we are aiming
                if (currentWeaponInterface != null)
                    currentWeaponInterface.StartShooting(currentAimDirection, this.gameObject);
            }
        }
        // Else if in this frame we arent shooting but we were shooting in the last one, stop shooting
        else if (shootingLastFrame)
        {
            shootingLastFrame = false;
            if (currentWeaponInterface != null)
                currentWeaponInterface.StopShooting();
        }
    }

    #endregion

    #region Helper Methods
    // Returns the vector that is pointing from the player to the mouse
    public Vector2 GetCurrentAimDir()
    {
        return currentAimDirection;
    }

    // Empties our aim line as we reset the lines positon between the origin and origin
    public void ResetAimLine()
    {
        // Both points at the player gives a zero-length line.
        _AimLineRenderer.SetPosition(0, transform.position);
        _AimLineRenderer.SetPosition(1, transform.position);
    }
    #endregion

    #region Getters and Setters
    // Is called when we dont want the player to be able to aim and shoot (haha get it)
    public void DisableAimingAndShooting()
    {
        canAimAndShoot = false;
    }

    // Allows the player to aim and shoot (used when we enable movement)
    public void EnableAimingAndShooting()
    {
        canAimAndShoot = true;
    }

    // Rotates a vector by the given amount of degrees
    private Vector2 RotateVector2(Vector2 inVec, float degree)
    {
        float rad = degree * Mathf.Deg2Rad;
        float[] mat = { Mathf.Cos(rad), Mathf.Sin(rad) * -1, Mathf.Sin(rad), Mathf.Cos(rad) };
        return new Vector2(inVec.x * mat[0] + inVec.y * mat[1], inVec.x * mat[2] + inVec.y * mat[3]);
    }

    public void UpdateCurrentWeapon(GameObject weapon)
    {
        currentWeapon = weapon;
    }

    public void UpdateCurrentWeaponInterface(GameObject weapon)
    {
        currentWeaponInterface = weapon.GetComponent<WeaponInterface>();
    }
    #endregion

}
