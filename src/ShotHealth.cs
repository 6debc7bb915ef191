using UnityEngine;

/// <summary>
/// Health of a shooting-mode player: currentHealth starts at MaxHealth, and the player is dead
/// once it is down to 0.
/// </summary>
public class ShotHealth : MonoBehaviour
{
    public int MaxHealth = 100;
    [HideInInspector]
    public int currentHealth;

    public bool IsDie
    {
        get { return currentHealth <= 0; }
    }

    private void Awake()
    {
        currentHealth = MaxHealth;
    }
}
