/*
 * Plain serializable snapshot of an Entity's fields, filled from a live Entity and read back by
 * Entity.ImportSaveData; it has no description field.
 */
using System;

[System.Serializable]
public class EntitySaveObject
{
    public bool alive;
    public Entity.EntityType type;
    public int id;
    public bool isEnemy;
    public int level;
    public int currentXp;
    public int currentMana;
    public int maxMana;
    public int currentHealth;
    public int maxHealth;
    public float positionX;
    public float positionY;
    public float positionZ;
    public float rotationY;
    public Entity.Weapon weapon;
    public int normalAttack;
    public int mediumAttack;
    public int specialAttack;
    /// <summary>
    /// Array form of the entity's two-slot inventory list.
    /// </summary>
    public Entity.Item[] inventory;
    public int maxMoveDistance;

    /// <summary>
    /// Copies values as they are, so position and yaw are whatever the entity last stored. ToArray
    /// makes a separate inventory array, so later changes to the entity's list leave the snapshot
    /// unchanged.
    /// </summary>
    public EntitySaveObject(Entity dataSource)
    {
        this.alive = dataSource.alive;
        this.type = dataSource.type;
        this.id = dataSource.id;
        this.isEnemy = dataSource.isEnemy;
        this.level = dataSource.level;
        this.currentXp = dataSource.currentXp;
        this.currentMana = dataSource.currentMana;
        this.maxMana = dataSource.maxMana;
        this.currentHealth = dataSource.currentHealth;
        this.maxHealth = dataSource.maxHealth;
        this.positionX = dataSource.positionX;
        this.positionY = dataSource.positionY;
        this.positionZ = dataSource.positionZ;
        this.rotationY = dataSource.rotationY;
        this.weapon = dataSource.weapon;
        this.normalAttack = dataSource.normalAttack;
        this.mediumAttack = dataSource.mediumAttack;
        this.specialAttack = dataSource.specialAttack;
        this.inventory = dataSource.inventory.ToArray();
        this.maxMoveDistance = dataSource.maxMoveDistance;
    }
}
