using UnityEngine;

/// <summary>
/// A car's health (the thief's stamina in police mode), from 1 when full down to 0.
/// </summary>
public class Health : MonoBehaviour
{
    public float currentNormalizedHealth { get; private set; } = 1f;

    public void Reset()
    {
        currentNormalizedHealth = 1f;
    }

    /// <summary>
    /// Takes amount (a share of full health) off; true once health has run out.
    /// </summary>
    public bool NormalizedDecrease(float amount)
    {
        currentNormalizedHealth = Mathf.Max(0f, currentNormalizedHealth - amount);
        return currentNormalizedHealth <= 0f;
    }
}
