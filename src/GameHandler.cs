using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds the entities of the current level, restores their saved state between scenes, sets the
/// four-hero turn order, and keeps the UI windows in sync every frame.
/// </summary>
public class GameHandler : MonoBehaviour
{
    public int numberOfEntities;

    public Entity igneos;
    public Entity volta;
    public Entity kadal;
    public Entity terbis;

    public List<Entity> minions;
    public Entity henchman;
    public Entity exanimus;

    public List<CharacterWindow> mainWindows = new List<CharacterWindow>(2);
    public CharacterWindow sideWindow1;
    public CharacterWindow sideWindow2;
    public CharacterWindow sideWindow3;

    public DescriptionWindow descriptionWindow;

    private Entity[] rotation = new Entity[4];
    private GameController _gC;

    /// <summary>
    /// Registers itself on the persistent game controller in Awake, so that windows can look it up
    /// in their Start.
    /// </summary>
    public void Awake()
    {
        _gC = GameInit.gameController;
        _gC.gameHandler = this;
    }

    public void Start()
    {
        Init();
        // The subscription is added after the first Init, and the handler runs Init again only for
        // the scene with build index 1. It is removed when the handler is destroyed.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    public void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    public void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.buildIndex == 1)
        {
            Init();
        }
    }

    // Called on start and upon a new scene being loaded
    public void Init()
    {
        // Saved Entity Objects of already instantiated entities, since they can persist through scenes
        EntitySaveObject savedIgneos = null;
        EntitySaveObject savedVolta = null;
        EntitySaveObject savedKadal = null;
        EntitySaveObject savedTerbis = null;

        // Boolean that ensures that there has been some entity instantiated in a previous level
        bool savedEntityListNotEmpty = true;

        // Sets the savedEntities if the savedEntityList of the gameController is not empty and sets savedEntityListNotEmpty to false otherwise
        if (!_gC.SavedEntityListIsEmpty())
        {
            savedIgneos = _gC.GetSavedMainEntity(Entity.EntityType.Igneos);
            savedVolta = _gC.GetSavedMainEntity(Entity.EntityType.Volta);
            savedKadal = _gC.GetSavedMainEntity(Entity.EntityType.Kadal);
            savedTerbis = _gC.GetSavedMainEntity(Entity.EntityType.Terbis);
        }
        else
        {
            savedEntityListNotEmpty = false;
        }

        // Boolean that ensures that the level has already been started at least once and thus robots already exist that will be loaded
        bool levelAlreadyStarted = _gC.GetIfLevelStarted();

        // Saved Entity Objects of status already obtained within the current level
        List<EntitySaveObject> savedMinions = null;
        int lenMinionSave = -1;
        EntitySaveObject savedHenchman = null;
        EntitySaveObject savedExanimus = null;

        // If the level was already started previously, the previous information is fetched
        if (levelAlreadyStarted)
        {
            savedMinions = _gC.GetMinions();
            lenMinionSave = savedMinions.Count;
            savedHenchman = _gC.GetSavedMainEntity(Entity.EntityType.Henchman);
            savedExanimus = _gC.GetSavedMainEntity(Entity.EntityType.Exanimus);
        }

        // Clear current Main Characters from persisting game controller object
        _gC.ResetEntityList();

        // Obtain current level Entity Objects

        Transform fullEntities = null;

        Scene curr = gameObject.scene;
        GameObject[] root = curr.GetRootGameObjects();
        foreach (GameObject o in root)
        {
            // Expects a root object named "Level N" with an "Entities" child; if none matches,
            // fullEntities stays null and the next line throws.
            if(o.name == "Level " + _gC.GetLevelNumber().ToString())
            {
                fullEntities = o.transform.Find("Entities");
            }
        }

        numberOfEntities = fullEntities.childCount;
        List<GameObject> entities = new List<GameObject>();

        // Main Loop to instantiate all Entity scripts for the current entities
        for (int i = 0; i < numberOfEntities; i++)
        {
            Debug.Log("b");
            entities.Add(fullEntities.GetChild(i).gameObject);
            // A fresh Entity component is added on every Init, so a second Init on the same
            // objects adds another component, while GetComponent returns the first one.
            entities[i].AddComponent<Entity>();
            Entity tmp = entities[i].GetComponent<Entity>();

            // Every child of Entities must carry one of the tags below, or Init throws.
            string tagCurr = entities[i].tag;

            // Switch according to the tag of the game object
            switch (tagCurr)
            {
                case "Igneos":
                    // If the savedEntityList of the gameController is not empty, the Entity is set to correspond with the saved one
                    if (savedEntityListNotEmpty)
                    {
                        // Ensures there is an instantiated main character
                        if (savedIgneos != null)
                        {
                            tmp.ImportSaveData(savedIgneos);
                        }
                        else
                        {
                            throw new System.Exception("Unexpected Error: Can't assign a igneos entity because it was not instantiated");
                        }
                        
                    }
                    else
                    {
                        tmp.EntityConstruct(Entity.EntityType.Igneos);
                    } 
                    igneos = tmp;
                    
                    break;

                case "Volta":
                    // If the savedEntityList of the gameController is not empty, the Entity is set to correspond with the saved one
                    if (savedEntityListNotEmpty)
                    {
                        // Ensures there is an instantiated main character
                        if (savedVolta != null)
                        {
                            tmp.ImportSaveData(savedVolta);
                        }
                        else
                        {
                            throw new System.Exception("Unexpected Error: Can't assign a volta entity because it was not instantiated");
                        }
                    }
                    else
                    {
                        tmp.EntityConstruct(Entity.EntityType.Volta);
                    }
                    volta = tmp;
                    
                    break;

                case "Kadal":
                    // If the savedEntityList of the gameController is not empty, the Entity is set to correspond with the saved one
                    if (savedEntityListNotEmpty)
                    {
                        // Ensures there is an instantiated main character
                        if (savedKadal != null)
                        {
                            tmp.ImportSaveData(savedKadal);
                        }
                        else
                        {
                            throw new System.Exception("Unexpected Error: Can't assign a kadal entity because it was not instantiated");
                        }
                    }
                    else
                    {
                        tmp.EntityConstruct(Entity.EntityType.Kadal);
                    }
                    kadal = tmp;
                    
                    break;

                case "Terbis":
                    // If the savedEntityList of the gameController is not empty, the Entity is set to correspond with the saved one
                    if (savedEntityListNotEmpty)
                    {
                        // Ensures there is an instantiated main character
                        if (savedTerbis != null)
                        {
                            tmp.ImportSaveData(savedTerbis);
                        }
                        else
                        {
                            throw new System.Exception("Unexpected Error: Can't assign a terbis entity because it was not instantiated");
                        }
                    }
                    else
                    {
                        tmp.EntityConstruct(Entity.EntityType.Terbis);
                    }
                    terbis = tmp;
                    break;

                case "Minion":
                    // If a previous saved entity of the type exists, the Entity is set to correspond with the saved one
                    if (levelAlreadyStarted && lenMinionSave > 0)
                    {
                        // Saved minions are consumed from the end of the list backwards, one for
                        // each Minion object, in the order of the hierarchy.
                        if (savedMinions[lenMinionSave - 1] != null)
                        {
                            tmp.ImportSaveData(savedMinions[lenMinionSave - 1]);
                        }
                        else
                        {
                            throw new System.Exception("Unexpected Error: Can't assign a minion entity because it was not " + 
                                "instantiated at the index " + lenMinionSave.ToString());
                        }
                    }
                    // If the level was completed before, no minions need to exist anymore and the current object is deactivated
                    else if (levelAlreadyStarted && lenMinionSave <= 0)
                    {
                        // This minion is still added to the minions list below, which only the turn
                        // order of a new level reads; the entity list leaves it out.
                        entities[i].gameObject.SetActive(false);
                    }
                    // If the level need a new instantiation of the minion, it is instantiated here
                    else if (!levelAlreadyStarted)
                    {
                        tmp.EntityConstruct(Entity.EntityType.Minion);
                    }
                    else
                    {
                        throw new System.Exception("There are more Minion game objects than there are instantiated entities");
                    }

                    // minions is never cleared, so a repeated Init appends to the entries already
                    // there.
                    minions.Add(tmp);
                    lenMinionSave--;

                    break;

                case "Henchman":
                    // If a previous saved entity of the type exists, the Entity is set to correspond with the saved one
                    if (levelAlreadyStarted)
                    {
                        if (savedHenchman != null)
                        {
                            tmp.ImportSaveData(savedHenchman);
                        }
                        else
                        {
                            throw new System.Exception("Unexpected Error: Can't assign a henchman entity because it was not instantiated");
                        }
                    }
                    // If the level need a new instantiation of the henchman, it is instantiated here
                    else
                    {
                        tmp.EntityConstruct(Entity.EntityType.Henchman);
                    }
                    henchman = tmp;
                    break;

                case "Exanimus":
                    // If a previous saved entity of the type exists, the Entity is set to correspond with the saved one
                    if (levelAlreadyStarted)
                    {
                        if (savedExanimus != null)
                        {
                            tmp.ImportSaveData(savedExanimus);
                        }
                            
                        else
                        {
                            throw new System.Exception("Unexpected Error: Can't assign an exanimus entity because it was not instantiated");
                        }
                            
                    }
                    // If the level need a new instantiation of the exanimus, it is instantiated here
                    else
                    {
                        tmp.EntityConstruct(Entity.EntityType.Exanimus);
                    }
                    exanimus = tmp;
                    break;
                default:
                    throw new System.Exception("Game object in the Entities folder is not tagged as an Entity of a certain type");
            }
        }
        entities.RemoveAll(o => !o.activeSelf);

        // Loop to transform the current Entity rotations to their corresponding updated or reset values
        // and to set the entities into the gameController entity lists
        foreach (GameObject o in entities)
        {
            Entity tmp = o.GetComponent<Entity>();

            // A fresh level writes the scene transform into the entity's fields; a restored level
            // moves the objects to their saved transform instead.
            if (!levelAlreadyStarted)
            {
                tmp.UpdatePosition();
                tmp.UpdateYRotation();
            }
            else
            {
                tmp.ResetPosition();
                tmp.ResetRotation();
            }

            _gC.AddEntity(tmp);
        }

        // Instantiate the entity rotation
        if (levelAlreadyStarted)
        {
            rotation = new Entity[4];
            // Loads the rotation of the main characters
            EntitySaveObject[] savedRotation = _gC.LoadCharacterRotation();
            // The saved rotation must hold at least four entries, each of them a hero type.
            for (int i = 0; i < 4; i++)
            {
                // Sets the rotation to the correct values
                switch (savedRotation[i].type)
                {
                    case Entity.EntityType.Igneos:
                        rotation[i] = igneos;
                        break;
                    case Entity.EntityType.Volta:
                        rotation[i] = volta;
                        break;
                    case Entity.EntityType.Kadal:
                        rotation[i] = kadal;
                        break;
                    case Entity.EntityType.Terbis:
                        rotation[i] = terbis;
                        break;
                    default:
                        throw new System.Exception("EntityType of saved Entity object does not match any of the main character types");
                }
            }
        }
        else
        {
            // Randomly generated the rotation
            int index = 0;
            bool igneosSet = false, voltaSet = false, kadalSet = false, terbisSet = false;
            // Rejection sampling: repeated draws are skipped until all four heroes are placed,
            // which gives a random permutation. This needs all four hero fields set, or nulls
            // enter the rotation.
            while (index < 4)
            {
                switch (UnityEngine.Random.Range(0, 4))
                {
                    case 0:
                        if (!igneosSet)
                        {
                            rotation[index] = igneos;
                            igneosSet = true;
                            index += 1;
                            Debug.Log("Igneos added to Rotation");
                        } 
                        break;

                    case 1:
                        if (!voltaSet)
                        {
                            rotation[index] = volta;
                            voltaSet = true;
                            index++;
                            Debug.Log("Volta added to Rotation");
                        }
                        break;

                    case 2:
                        if (!kadalSet)
                        {
                            rotation[index] = kadal;
                            kadalSet = true;
                            index++;
                            Debug.Log("Kadal added to Rotation");
                        }
                        break;

                    case 3:
                        if (!terbisSet)
                        {
                            rotation[index] = terbis;
                            terbisSet = true;
                            index++;
                            Debug.Log("Terbis added to Rotation");
                        }
                        break;
                }
            }
        
            // Marks the level as started, so that the next Init restores state instead of
            // rebuilding.
            _gC.StartCurrentLevel();
            
        }

        // Sets the entity to each window
        SetWindowCharacters();
        Debug.Log("WindowCharacters Set");

        // Generates the game rotation
        List<Entity> gameRotation = new List<Entity>(rotation);
        for (int i = 0; i < minions.Count; i++)
        {
            // Interleaves minions after each hero. With 2 minions: H0, M0, H1, M1, H2, H3. More
            // than 3 minions throws, because the index passes Count.
            gameRotation.Insert((1 + (i * 2)), minions[i]);
        }
        if (henchman != null)
        {
            // Index 6 needs at least 6 entries already, so at least two minions.
            gameRotation.Insert(6, henchman);
        }
        if (exanimus != null)
        {
            // Puts the boss second to last, just before the final entry.
            gameRotation.Insert(gameRotation.Count - 1, exanimus);
        }

        // A started level takes back its saved turn order, each entry matched by id to its entity
        if (levelAlreadyStarted)
        {
            gameRotation = new List<Entity>();
            foreach (EntitySaveObject savedEntity in _gC.LoadGameRotation())
            {
                gameRotation.Add(entities.Find(o => o.GetComponent<Entity>().id == savedEntity.id).GetComponent<Entity>());
            }
        }

        _gC.SetGameRotation(gameRotation);

        // Updates the gameController character rotation
        _gC.SetCharacterRotation(new List<Entity>(rotation));

    }

    public void Update()
    {
        // Assumes exactly two MAIN windows have subscribed; fewer throws, and any extra ones are
        // not updated.
        for (int i = 0; i < 2; i++)
        {
            mainWindows[i].ChangeUI();
        }
        sideWindow1.ChangeUI();
        sideWindow2.ChangeUI();
        sideWindow3.ChangeUI();

        descriptionWindow.ChangeTimeline();
    }

    public void SubscribeWindow(CharacterWindow window, CharacterWindow.WindowType type)
    {
        switch (type)
        {
            case (CharacterWindow.WindowType.MAIN):
                mainWindows.Add(window);
                break;
            case (CharacterWindow.WindowType.SIDE1):
                sideWindow1 = window;
                break;
            case (CharacterWindow.WindowType.SIDE2):
                sideWindow2 = window;
                break;
            case (CharacterWindow.WindowType.SIDE3):
                sideWindow3 = window;
                break;
            default:
                break;
        }
    }

    public void SubscribeWindow(DescriptionWindow window)
    {
        if (window != null)
        {
            this.descriptionWindow = window;
        }
    }

    /// <summary>
    /// Moves the first hero to the back: [A, B, C, D] becomes [B, C, D, A].
    /// </summary>
    public void Rotate()
    {
        Entity rotationSaver = rotation[0];
        rotation[0] = rotation[1];
        rotation[1] = rotation[2];
        rotation[2] = rotation[3];
        rotation[3] = rotationSaver;
        SetWindowCharacters();
        // Updates the gameController character rotation
        _gC.SetCharacterRotation(new List<Entity>(rotation));
    }

    private void SetWindowCharacters()
    {
        for (int i = 0; i < 2; i++)
        {
            // Both main windows always show the current hero.
            mainWindows[i].SetCharacter(rotation[0]);
        }
        sideWindow1.SetCharacter(rotation[1]);
        sideWindow2.SetCharacter(rotation[2]);
        sideWindow3.SetCharacter(rotation[3]);
    }

    public void FinishCurrentLevel()
    {
        _gC.FinishCurrentLevel();
    }

    private void TransferEntityInformation(Entity emitter, Entity receiver)
    {
        EntitySaveObject savedEntity = new EntitySaveObject(emitter);

        TransferEntityInformation(savedEntity, receiver);
    }

    // Transfers all saved Entity attributes from the emitter to the receiving Entity script
    private void TransferEntityInformation(EntitySaveObject emitter, Entity receiver)
    {
        // Entity Attributes
        receiver.alive = emitter.alive;
        receiver.type = emitter.type;
        receiver.id = emitter.id;
        receiver.level = emitter.level;

        // Entity Stats
        // Character Stats
        receiver.currentXp = emitter.currentXp;
        receiver.currentMana = emitter.currentMana;
        receiver.maxMana = emitter.maxMana;

        // Healthbar Stats
        receiver.currentHealth = emitter.currentHealth;
        receiver.maxHealth = emitter.maxHealth;

        // Position and Rotation
        receiver.positionX = emitter.positionX;
        receiver.positionY = emitter.positionY;
        receiver.positionZ = emitter.positionZ;
        receiver.rotationY = emitter.rotationY;

        // Inventory
        receiver.weapon = emitter.weapon;
        // The inventory is copied into a new list, so later changes do not alias the saved list.
        receiver.inventory = new List<Entity.Item>(emitter.inventory);
    }
}
