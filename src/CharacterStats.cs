/*
 * Holds one character's health, experience and level, and pushes every change to the UI_Bar
 * objects registered with it. A bar registers through BarAddToFittingCollection for one stat type.
 * When AffectHealth or AffectExperience changes a value, the character calls ChangeValue on each
 * bar in the matching list. Each bar then reads the new numbers back through GetCurrentValue and
 * GetMaxValue. Any stat type other than health or xp makes the lookup and registration methods
 * throw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterStats : MonoBehaviour
{
    public bool characterAlive = true;
    public int currentHealth;
    public int maxHealth;
    public int currentXP;
    public int maxXP;
    public int currentLevel;
    public int maxLevel = 10;

    private int id;
    private List<GameObject> _hpBarCollection = new List<GameObject>();
    private List<GameObject> _xpBarCollection = new List<GameObject>();

    private void Awake() 
    {
        // Each instance draws the next value from the shared static counter during Awake, so the
        // ids follow the order in which characters wake.
        id = IdGenerator.getId();
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// A zero amount or a dead character leaves everything unchanged, and no bar is notified. Once
    /// health reaches 0 the character stays dead, because no code shown here sets characterAlive
    /// back to true.
    /// </summary>
    public void AffectHealth (int amount)
    {
        if(amount != 0 && this.characterAlive)
        {
            this.currentHealth += amount;

            // Example: with currentHealth 3 and amount -5, health becomes -2, is clamped to 0, and
            // characterAlive turns false.
            if (this.currentHealth <= 0)
            {
                this.currentHealth = 0;
                this.characterAlive = false;
            }

            // Healing is capped at maxHealth. For example, 9 + 5 with a maximum of 10 stores 10.
            if(this.currentHealth >= this.maxHealth)
            {
                this.currentHealth = this.maxHealth;
            }

            // Every registered health bar recalculates its fill from this character. A bar
            // registered twice is notified twice.
            foreach (GameObject x in this._hpBarCollection)
            {
                x.GetComponent<UI_Bar>().ChangeValue();
            }

            Debug.Log("Character health affected");
        }
    }

    /// <summary>
    /// Only positive gains are applied, so zero or negative amounts never lower XP or level.
    /// </summary>
    public void AffectExperience (int amount)
    {
        if(amount > 0)
        {
            this.currentXP += amount;

            // At maxLevel no further levels are gained, and XP simply stops at maxXP.
            if(this.currentXP >= this.maxXP && this.currentLevel == this.maxLevel)
            {
                this.currentXP = this.maxXP;
            }
            else if(this.currentXP >= this.maxXP)
            {
                // One gain can raise several levels, up to maxLevel. With maxXP 10 and 25 XP gained
                // from 0: 25-10=15 at level+1 with max 15, then 0 at level+2 with max 20.
                while (this.currentXP >= this.maxXP && this.currentLevel < this.maxLevel)
                {
                    this.currentXP -= this.maxXP;
                    this.currentLevel += 1;
                    this.maxXP = this.CalculateNewMaxXP();
                }

                // XP left at maxLevel is capped at maxXP.
                if (this.currentXP >= this.maxXP)
                {
                    this.currentXP = this.maxXP;
                }
            }

            foreach (GameObject x in this._xpBarCollection)
            {
                x.GetComponent<UI_Bar>().ChangeValue();
            }

            Debug.Log("Character xp affected");
        }
    }

    /// <summary>
    /// Each level-up raises the threshold by 5 over the previous one, so 10 becomes 15, then 20.
    /// </summary>
    private int CalculateNewMaxXP()
    {
        return this.maxXP + 5;
    }

    /// <summary>
    /// Bars use this to read a value; health and xp are the only stat types handled here.
    /// </summary>
    public int GetCurrentValue (EnumScript.StatType statType)
    {
        switch (statType)
        {
            case EnumScript.StatType.health:
                return this.currentHealth;
            case EnumScript.StatType.xp:
                return this.currentXP;
            default:
                throw new Exception("a bar wants to get the current Value of a character but the input statType is not any of the standard barTypes");
        }
    }

    public int GetMaxValue (EnumScript.StatType statType)
    {
        switch (statType)
        {
            case EnumScript.StatType.health:
                return this.maxHealth;
            case EnumScript.StatType.xp:
                return this.maxXP;
            default:
                throw new Exception("a bar wants to get the max Value of a character but the input statType is not any of the standard barTypes");
        }
    }

    /// <summary>
    /// A bar joins the list for its own stat type. The list does not reject duplicates.
    /// </summary>
    public void BarAddToFittingCollection (GameObject bar, EnumScript.StatType barType)
    {
        switch (barType)
        {
            case EnumScript.StatType.health:
                this._hpBarCollection.Add(bar);
                break;
            case EnumScript.StatType.xp:
                this._xpBarCollection.Add(bar);
                break;
            default:
                throw new Exception("A bar wants to add itself to a characters bar collection but does not have any of the standard barTypes");
        }
    }

    /// <summary>
    /// Removing a bar that is not in the list does nothing, but an unknown stat type still throws.
    /// </summary>
    public void BarRemoveFromFittingCollection(GameObject bar, EnumScript.StatType barType)
    {
        switch (barType)
        {
            case EnumScript.StatType.health:
                if (this._hpBarCollection.Contains(bar))
                {
                    this._hpBarCollection.Remove(bar);
                }
                break;
            case EnumScript.StatType.xp:
                if (this._xpBarCollection.Contains(bar))
                {
                    this._xpBarCollection.Remove(bar);
                }
                break;
            default:
                throw new Exception("A bar wants to remove itself from a characters bar collection but does not have any of the standard barTypes");
        }
    }
}
