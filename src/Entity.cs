/*
 * Holds one combat unit's stats and inventory, plus a stored copy of its position and yaw, and
 * fills them from a per-type stat table or from a save object. EntityConstruct sets stats from the
 * table and draws a fresh id from the global generator, ImportSaveData restores them, and
 * CreateSaveObject copies them back out. Health changes go through ChangeHealth, which marks death
 * and starts the death animation, while UpdateHealthBar sends the health fraction to
 * OnHealthPctChanged subscribers. UpdatePosition and UpdateYRotation capture the transform into
 * the stored fields, and ResetPosition and ResetRotation push those values back onto it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]

public class Entity : MonoBehaviour
{
    public enum EntityType
    {
        Igneos, Volta, Kadal, Terbis, //Main characters
        Minion, Henchman, // Enemies
        Exanimus // Boss
    }

    public enum Item
    {
        EMPTY, BROKEN_FLASK, HERB
    }

    public enum Weapon
    {
        NONE, SWORD, BOW
    }

    public bool alive;
    public EntityType type;
    public int id;
    public bool isEnemy;
    public int level = 1;
    public int currentXp;
    public int currentMana;
    public int maxMana;
    public int currentHealth;
    public int maxHealth;
    public float positionX;
    public float positionY;
    public float positionZ;
    public float rotationY;
    public Weapon weapon;
    public int normalAttack;
    public int mediumAttack;
    public int specialAttack;
    /// <summary>
    /// Two fixed slots, both EMPTY at start; ImportSaveData rebuilds it from exactly the first two
    /// saved entries.
    /// </summary>
    public List<Item> inventory = new List<Item>(2) {Item.EMPTY, Item.EMPTY};
    public int maxMoveDistance;
    public string description = "";

    /// <summary>
    /// Starts with an empty handler, so UpdateHealthBar can raise it without a null check even when
    /// nothing has subscribed.
    /// </summary>
    public event Action<float> OnHealthPctChanged = delegate { };

    /// <summary>
    /// Sets identity and level and marks the entity alive, then fills movement range, mana, health,
    /// weapon, enemy flag and the three attack values from the per-type table; for example Kadal
    /// gets 100 health, a range of 5 and a bow. Current mana and health start at their maxima.
    /// Experience, inventory, description and stored position keep their values. Needs
    /// GameInit.idGen to exist, and each call takes a new id, even on the same entity.
    /// </summary>
    public void EntityConstruct(EntityType entityType)
    {
        this.id = GameInit.idGen.GenerateId();
        this.type = entityType;
        this.level = 1;
        this.alive = true;

        switch (entityType)
        {
            case EntityType.Igneos:
                this.maxMoveDistance = 4;
                this.currentMana = 25;
                this.maxMana = 25;
                this.currentHealth = 160;
                this.maxHealth = 160;
                this.weapon = Weapon.NONE;
                this.isEnemy = false;
                this.normalAttack = 30;
                this.mediumAttack = 40;
                this.specialAttack = 50;
                break;

            case EntityType.Volta:
                this.maxMoveDistance = 4;
                this.currentMana = 25;
                this.maxMana = 25;
                this.currentHealth = 120;
                this.maxHealth = 120;
                this.weapon = Weapon.SWORD;
                this.isEnemy = false;
                this.normalAttack = 20;
                this.mediumAttack = 30;
                this.specialAttack = 40;
                break;
            case EntityType.Kadal:
                this.maxMoveDistance = 5;
                this.currentMana = 25;
                this.maxMana = 25;
                this.currentHealth = 100;
                this.maxHealth = 100;
                this.weapon = Weapon.BOW;
                this.isEnemy = false;
                this.normalAttack = 20;
                this.mediumAttack = 20;
                this.specialAttack = 30;
                break;

            case EntityType.Terbis:
                this.maxMoveDistance = 3;
                this.currentMana = 25;
                this.maxMana = 25;
                this.currentHealth = 180;
                this.maxHealth = 180;
                this.weapon = Weapon.NONE;
                this.isEnemy = false;
                this.normalAttack = 45;
                this.mediumAttack = 60;
                this.specialAttack = 70;
                break;
            case EntityType.Minion:
                this.maxMoveDistance = 3;
                this.currentMana = 10;
                this.maxMana = 10;
                this.currentHealth = 80;
                this.maxHealth = 80;
                this.weapon = Weapon.NONE;
                this.isEnemy = true;
                this.normalAttack = 25;
                this.mediumAttack = 30;
                this.specialAttack = 35;
                break;
            case EntityType.Henchman:
                this.maxMoveDistance = 5;
                this.currentMana = 25;
                this.maxMana = 25;
                this.currentHealth = 200;
                this.maxHealth = 200;
                this.weapon = Weapon.NONE;
                this.isEnemy = true;
                this.normalAttack = 40;
                this.mediumAttack = 50;
                this.specialAttack = 60;
                break;
            case EntityType.Exanimus:
                this.maxMoveDistance = 6;
                this.currentMana = 100;
                this.maxMana = 100;
                this.currentHealth = 500;
                this.maxHealth = 500;
                this.weapon = Weapon.NONE;
                this.isEnemy = true;
                this.normalAttack = 100;
                this.mediumAttack = 120;
                this.specialAttack = 150;
                break;
        }
    }

    /// <summary>
    /// The description is chosen by the GameObject's tag, not by the type field; a tag matching
    /// none of the seven keeps the empty default.
    /// </summary>
    void Start()
    {
        if (this.gameObject.tag.Equals(Tags.IGNEOS))
        {  
            this.description = "The most powerful of all, Igneos deals with Fire realted powers." 
                + "He can instantly attack with a fireball.";
        }
        else if (this.gameObject.tag.Equals(Tags.TERBIS))
        {
            this.description = "The eldest of all, Tebris is more powerful in desert. "
                + "He can handle earth related powers and can initiate a terrain attack.";
                
        }
        else if (this.gameObject.tag.Equals(Tags.VOLTA))
        {
            this.description = "The favorite child of King Hathor, carries the " 
                + "abilities of electricity. She can attack enemies with an electric ball.";
        }
        else if (this.gameObject.tag.Equals(Tags.KADAL))
        {
            this.description = "Kadal is blessed with an immense power of handling water. " 
            + "Her abilities include frost spike attack.";
        }
        else if (this.gameObject.tag.Equals(Tags.MINION))
        {
            this.description = "The basic enemy who serves the Henchman. They guard the outposts, " 
            + "keep hostages, attack intruders.";
        }
        else if (this.gameObject.tag.Equals(Tags.HENCHMAN))
        {
            this.description = "Henchmen are the head of the outposts. They carry increased attack strength.";            
        }
        else if (this.gameObject.tag.Equals(Tags.EXANIMUS))
        {
            this.description = "The Ultimate Evil Boss to destroy. His powers include mysterious cloud formation, evil spells.";
        }
    }

    /// <summary>
    /// Clears alive within a frame whenever health is at or below zero, however it got there;
    /// unlike ChangeHealth, this path starts no death animation and leaves the value unclamped.
    /// </summary>
    public void Update()
    {
        if (this.currentHealth <= 0)
        {
            alive = false;
        }
    }

    /// <summary>
    /// Only this method and ImportSaveData write the stored coordinates, so saves and ResetPosition
    /// use the transform as it was at the last call here.
    /// </summary>
    public void UpdatePosition()
    {
        Vector3 position = this.gameObject.GetComponent<Transform>().position;
        this.positionX = position.x;
        this.positionY = position.y;
        this.positionZ = position.z;
    }

    /// <summary>
    /// Moves the object back to the stored coordinates and keeps its current rotation.
    /// </summary>
    public void ResetPosition()
    {
        Transform entityTransform = this.gameObject.GetComponent<Transform>();
        entityTransform.SetPositionAndRotation(this.GetPosition(), entityTransform.rotation);
    }

    public Vector3 GetPosition()
    {
        return new Vector3(this.positionX, this.positionY, this.positionZ);
    }

    public void UpdateYRotation()
    {
        this.rotationY = this.gameObject.GetComponent<Transform>().rotation.eulerAngles.y;
    }

    /// <summary>
    /// Writes Euler angles (0, rot, 0), which clears any X or Z tilt, and keeps the stored yaw in
    /// step with the transform.
    /// </summary>
    public void SetRotationY(float rot)
    {
        this.gameObject.GetComponent<Transform>().eulerAngles = new Vector3(0, rot, 0);
        this.rotationY = rot;
    }

    /// <summary>
    /// Unlike SetRotationY, this keeps the current X and Z angles and replaces only the yaw with
    /// the stored rotationY.
    /// </summary>
    public void ResetRotation()
    {
        Transform entityTransform = this.gameObject.GetComponent<Transform>();
        Vector3 eulerAngles = entityTransform.rotation.eulerAngles;
        entityTransform.SetPositionAndRotation(entityTransform.position, Quaternion.Euler(new Vector3(eulerAngles.x, this.rotationY, eulerAngles.z)));
    }

    /// <summary>
    /// The save holds the stored position and yaw, not the live transform, so call UpdatePosition
    /// and UpdateYRotation first when the current placement must be kept.
    /// </summary>
    public EntitySaveObject CreateSaveObject()
    {
        return new EntitySaveObject(this);
    }

    public override string ToString()
    {
        return type.ToString();
    }

    /// <summary>
    /// Takes a signed change: negative values deal damage and positive values heal. A dead entity
    /// ignores it. Example: at 30 health, a value of -45 gives -15, which is clamped to 0; alive is
    /// cleared, the death animation starts and one log line is written, and later calls return
    /// early.
    /// </summary>
    public void ChangeHealth(int value)
    {
        if (!this.alive)
        {
            return;
        }
        this.currentHealth += value;
        if (this.currentHealth <= 0)
        {
            this.currentHealth = 0;
            this.alive = false;
            this.PerformAnimation();
            Debug.Log(this.type.ToString() + " died");
        }
    }

    /// <summary>
    /// Needs a twoDimensionalAnimationStateController on the same GameObject; the death is
    /// requested by setting that controller's flags, not by driving the Animator directly.
    /// </summary>
    private void PerformAnimation()
    {
        twoDimensionalAnimationStateController animationController = GetComponent<twoDimensionalAnimationStateController>();
        // Cleared so the death plays even if this entity's animations were stopped after its turn.
        animationController.stopAnimation = false;
        animationController.characterMovement = false;
        animationController.animationRequired = AnimatorParameterMapping.ANIMATE.DIE;
    }

    private void Die()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Ignored once dead; the signed value is added with no clamping to zero or to maxMana.
    /// </summary>
    public void ChangeMana(int value)
    {
        if (!this.alive)
        {
            return;
        }
        this.currentMana += value;
    }

    /// <summary>
    /// The cast makes this a floating-point division: 40 of 160 health gives 0.25, where integer
    /// division would give 0.
    /// </summary>
    public void UpdateHealthBar()
    {
        this.OnHealthPctChanged((float) this.currentHealth / this.maxHealth);
    }

    /// <summary>
    /// Copies every saved field except the description, which Start derives from the tag. The
    /// inventory becomes a new list of the first two saved entries, so entity and save share no
    /// list, and a saved array shorter than two throws. The transform does not move here;
    /// ResetPosition and ResetRotation apply the restored values.
    /// </summary>
    public void ImportSaveData(EntitySaveObject dataSource)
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
        this.inventory = new List<Item>(2) {dataSource.inventory[0], dataSource.inventory[1]};
        this.maxMoveDistance = dataSource.maxMoveDistance;
    }
}
