using UnityEngine;

public class MovePlayerOnAwake : MonoBehaviour
{
    #region Unity Functions
    private void Awake()
    {
        Move();
    }
    #endregion

    #region Movement
    // Puts the player on the start of the level currently loaded
    public void Move()
    {
        transform.position = FindObjectOfType<LevelGenerator>().miscMapInformation.levelStart.transform.position;
    }
    #endregion
}
