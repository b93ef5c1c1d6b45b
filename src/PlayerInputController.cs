using UnityEngine;

public class PlayerInputController : MonoBehaviour
{
    #region Variables
    // The direction the player wants to move in (Horizontal and Vertical axes)
    public Vector2 movementDir;

    // How far the mouse moved this frame
    public Vector2 mouseDelta;

    // If the player holds the aim button (Fire2)
    public bool aimInput;

    // If the player holds the fire button (Fire1)
    public bool fireInput;
    #endregion

    #region Unity Functions
    void Update()
    {
        movementDir = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
        mouseDelta = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
        aimInput = Input.GetButton("Fire2");
        fireInput = Input.GetButton("Fire1");
    }
    #endregion
}
