/*
 * Holds one character's weapon, health and mana. Health starts at MAX_HEALTH, and each Damage call
 * raises OnHealthChanged so listeners can read the new value through GetHealth.
 */
using System;
using UnityEngine;

public class Character : MonoBehaviour
{
    public event EventHandler OnHealthChanged;

    public enum Weapon
    {
        None,
        Sword,
        Arrow,
    }

    public Color test;
    public const int MAX_HEALTH = 100;
    public const int MAX_MANA = 100;

    private Weapon weapon;
    private int health;
    private int mana;

    public Character()
    {
        weapon = Weapon.None;
        health = MAX_HEALTH;
    }

    public Weapon GetWeapon()
    {
        return weapon;
    }

    public void SetWeapon(Weapon weapon)
    {
        this.weapon = weapon;
    }

    public void Damage(int damageAmount)
    {
        // Health is not clamped: 30 damage at 20 health leaves -10, and a negative amount raises
        // health.
        health -= damageAmount;
        if (OnHealthChanged != null) OnHealthChanged(this, EventArgs.Empty);
    }

    public int GetHealth()
    {
        return health;
    }

    public int GetMana()
    {
        return mana;
    }
}
