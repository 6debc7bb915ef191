using UnityEngine;

/// <summary>
/// Health of a tank: currentHealth starts at MaxHealth (the Hp of the player table), repair kits add
/// to it up to MaxHealth, and the tank is dead once it is down to 0.
/// </summary>
public class TankHealth : MonoBehaviour
{
    public int MaxHealth;
    [HideInInspector]
    public int currentHealth;

    public bool IsDie
    {
        get { return currentHealth <= 0; }
    }

    private void Awake()
    {
        MaxHealth = MonoSingleton<ConfigManager>.Instance.TankPlayerTable.Datas[0].Hp;
        currentHealth = MaxHealth;
    }

    public void AddHp(int hp)
    {
        currentHealth = Mathf.Min(currentHealth + hp, MaxHealth);
    }
}
