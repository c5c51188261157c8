/*
 * Per-save-slot progress: level number, started flag, entity snapshots and the two turn-order
 * arrays. Live entities are collected in a private list through AddEntity and RemoveEntity, which
 * throw on a duplicate add or a missing remove. ConvertToSaveData turns that list into the
 * savedEntities array that the lookup methods search. The rotations are stored only as save
 * objects, built from live entities on each Save call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameState
{
    public int gameStateIndex;
    public bool gameStateInitialized;
    /// <summary>
    /// Starts at 1; GameController.StartPlaying loads it as a scene build index.
    /// </summary>
    public int gameLevel = 1;
    public bool levelStarted;

    // Save array for when entering combat with the specific entities
    public EntitySaveObject[] savedEntities;

    // Save list for all hold entities, used when converting to save array
    private List<Entity> entityList = new List<Entity>();

    // Arrays defining entity save data
    public EntitySaveObject[] characterRotation = new EntitySaveObject[4];
    public EntitySaveObject[] gameRotation = new EntitySaveObject[1];

    public void StartCurrentLevel()
    {
        this.levelStarted = true;
    }

    public void FinishCurrentLevel()
    {
        this.levelStarted = false;
    }

    public bool SavedEntityListIsEmpty()
    {
        return savedEntities == null || savedEntities.Length == 0;
    }

    public void ResetEntityList()
    {
        entityList = new List<Entity>();
    }

    public void AddEntity(Entity entity)
    {
        if (!this.entityList.Contains(entity))
        {
            this.entityList.Add(entity);
        } else
        {
            throw new Exception("The entity that should be added to the gamestates entity list is already contained");
        }
    }
    
    public void RemoveEntity(Entity entity)
    {
        if (this.entityList.Contains(entity))
        {
            this.entityList.Remove(entity);
        }
        else
        {
            throw new Exception("The entity that should be removed from the gamestates entity list is not contained");
        }
    }
    
    /// <summary>
    /// Minion is not searched and gives null. A main type returns its first match, or null when
    /// there is none, and only values beyond Exanimus throw. When types repeat, the first one wins.
    /// </summary>
    public EntitySaveObject GetSavedMainEntityByType(Entity.EntityType entityType)
    {
        // Checks entityType for a searchable entity type (minions not included) and throws error for unknown types
        if (entityType == Entity.EntityType.Igneos || entityType == Entity.EntityType.Volta || entityType == Entity.EntityType.Kadal 
            || entityType == Entity.EntityType.Terbis || entityType == Entity.EntityType.Henchman || entityType == Entity.EntityType.Exanimus)
        {
            // Search through saved entities to find the main entity by type
            foreach (var savedEntity in this.savedEntities)
            {
                if (savedEntity.type == entityType)
                {
                    return savedEntity;
                }
            }
        }
        else if (entityType > Entity.EntityType.Exanimus)
        {
            throw new ArgumentException("EntityType used to search for an Entity is not valid: " + (int) entityType);
        }
        return null;
    }
    
    /// <summary>
    /// Returns the first save object with the id and throws KeyNotFoundException when none matches.
    /// </summary>
    public EntitySaveObject GetEntityById(int id)
    {
        foreach (var savedEntity in this.savedEntities)
        {
            if (savedEntity.id == id)
            {
                return savedEntity;
            }
        }
        throw new KeyNotFoundException("Entity with searched for id not found");
    }
    
    /// <summary>
    /// Builds a new list on each call; it is empty, not null, when no minion is saved.
    /// </summary>
    public List<EntitySaveObject> GetMinions(){
        List<EntitySaveObject> minions = new List<EntitySaveObject>();
        foreach( var entity in this.savedEntities )
        {
            if (entity.type == Entity.EntityType.Minion)
            {
                minions.Add(entity);
            }
        }
        return minions;
    }

    public void UpdateEntities(List<Entity> entities)
    {
        // Takes the caller's list as the live list and replaces anything added before.
        this.entityList = entities;
    }

    public void SaveCharacterRotation(Entity[] rotation)
    {
        // Always four slots, so the rotation passed in needs at least four entities; any extras
        // are ignored.
        EntitySaveObject[] saveObjects = new EntitySaveObject[4];
        for (int i = 0; i < 4; i++) 
        {
            saveObjects[i] = rotation[i].CreateSaveObject();
        }

        this.characterRotation = saveObjects;
    }
    
    public EntitySaveObject[] LoadCharacterRotation()
    {
        return this.characterRotation;
    }
    
    public void SaveGameRotation(List<Entity> rotation)
    {
        // Sized to the list, so an empty rotation saves as an empty array.
        EntitySaveObject[] saveObjects = new EntitySaveObject[rotation.Count];
        for (int i = 0; i < rotation.Count; i++) 
        {
            saveObjects[i] = rotation[i].CreateSaveObject();
        }

        this.gameRotation = saveObjects;
    }
    
    public EntitySaveObject[] LoadGameRotation()
    {
        return this.gameRotation;
    }

    // Copys entities from the game state entity list into the save object array
    public void ConvertToSaveData()
    {
        // Rebuilds the array from scratch, so entities removed since the last call drop out of the
        // saved set.
        this.savedEntities = new EntitySaveObject[this.entityList.Count];
        for (int i = 0; i < this.entityList.Count; i++)
        {
            this.savedEntities[i] = this.entityList[i].CreateSaveObject();
        }
    }
}
