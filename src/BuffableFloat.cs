using UnityEngine;

[System.Serializable]
public class BuffableFloat
{
    // The value before any buff is applied
    [SerializeField][Tooltip("The base value, set in the Inspector")]
    private float baseValue;

    // Returns the current value
    public float Get()
    {
        return baseValue;
    }
}
