/*
 * Central front for the selected save slot's GameState, the Unity scene stack and the turn-order
 * lists. StartPlaying must run first, because it binds _gameState, which most methods forward to.
 * Scenes are tracked in a small array used as a stack: a single load resets it to the base slot,
 * each additive load pushes an overlay, and CloseOverlayScene pops the top. Two live entity
 * rotations are held here and turned into save objects only when their Save methods are called.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController
{
    public GameHandler gameHandler;
    public LevelController levelController;
    private GameState _gameState;
    /// <summary>
    /// Index 0 holds the base scene and higher slots hold the overlays opened on top of it, up to
    /// ten entries.
    /// </summary>
    private Scene[] _currentScenes = new Scene[10];
    private int _currentScenesIndex;
    
    /// <summary>
    /// Turn order; index 0 is the entity whose turn it is.
    /// </summary>
    private List<Entity> _gameRotation = new List<Entity>();
    private List<Entity> _characterRotation = new List<Entity>();

    public void StartCurrentLevel()
    {
        this._gameState.StartCurrentLevel();
    }

    public void FinishCurrentLevel()
    {
        this._gameState.FinishCurrentLevel();
    }
    
    public bool GetIfLevelStarted()
    {
        return this._gameState.levelStarted;
    }
    
    public int GetLevelNumber()
    {
        return this._gameState.gameLevel;
    }
    
    public bool SavedEntityListIsEmpty(){
        return this._gameState.SavedEntityListIsEmpty();
    }

    public void ResetEntityList(){
        this._gameState.ResetEntityList();
    }
    
    public void AddEntity(Entity entity){
        this._gameState.AddEntity(entity);
    }

    public void RemoveEntity(Entity entity)
    {
        this._gameState.RemoveEntity(entity);
    }
    
    public EntitySaveObject GetSavedMainEntity(Entity.EntityType entityType){
        return this._gameState.GetSavedMainEntityByType(entityType);
    }
    
    public List<EntitySaveObject> GetMinions(){
        return this._gameState.GetMinions();
    }
    
    public Scene GetCurrentScene()
    {
        return this._currentScenes[this._currentScenesIndex];
    }
    
    public Scene GetMainScene()
    {
        return this._currentScenes[0];
    }

    /// <summary>
    /// Records the chosen slot and loads its level, using gameLevel as a build index, then opens
    /// the tutorial overlay on top. The single load resets the stack first, so the popup lands in
    /// slot 1.
    /// </summary>
    public void StartPlaying(int gameStateNumber)
    {
        SaveSystem.selectedGameState = gameStateNumber;
        _gameState = SaveSystem.gameStates[gameStateNumber];
        this.SwitchSceneSingle(_gameState.gameLevel);
        this.SwitchSceneAdditive("TutorialPopUp");
    }

    // This is for switching the "base" scene
    public void SwitchSceneSingle(string sceneName)
    {
        SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
        this._currentScenesIndex = 0;
        this._currentScenes[this._currentScenesIndex] = SceneManager.GetSceneByName(sceneName);
    }
    
    public void SwitchSceneSingle(int sceneBuildIndex)
    {
        SceneManager.LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        this._currentScenesIndex = 0;
        this._currentScenes[this._currentScenesIndex] = SceneManager.GetSceneByBuildIndex(sceneBuildIndex);
    }
    
    
    // This is for overlay scenes like menu
    public void SwitchSceneAdditive(string sceneName)
    {
        SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        this._currentScenesIndex += 1;
        this._currentScenes[this._currentScenesIndex] = SceneManager.GetSceneByName(sceneName);
    }
    
    public void SwitchSceneAdditive(int sceneBuildIndex)
    {
        SceneManager.LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Additive);
        this._currentScenesIndex += 1;
        this._currentScenes[this._currentScenesIndex] = SceneManager.GetSceneByBuildIndex(sceneBuildIndex);
    }

    public void CloseOverlayScene()
    {
        // Unloads the scene at the current index and moves the index down one.
        SceneManager.UnloadSceneAsync(this._currentScenes[this._currentScenesIndex]);
        this._currentScenesIndex -= 1;
    }

    
    // This allows the player to have a saved grid for when combat is initiated
    public PathNodeSaveObject[] GetGrid()
    {
        // Level data is chosen by the game state's own index, not by gameLevel.
        LevelData levelData = SaveSystem.levelsData[this._gameState.gameStateIndex];
        return levelData.grid;
    }

    // This gets the EntitySaveObjects foreach character in combat
    public void SaveEntities(EntitySaveObject[] entities)
    {
        this._gameState.savedEntities = entities;
    }

    // This gets the EntitySaveObjects for the battle - Sort of old
    public void UpdateEntities(List<Entity> entities)
    {
        this._gameState.UpdateEntities(entities);
    }

    // This possible does not need to exist
    public EntitySaveObject[] GetSavedEntities()
    {
        return this._gameState.savedEntities;
    }

    public List<Entity> GetCharacterRotation()
    {
        return this._characterRotation;
    }
    
    public void SetCharacterRotation(List<Entity> characterRotation)
    {
        // Keeps the caller's list itself, not a copy, so later edits by either side are shared.
        this._characterRotation = characterRotation;
    }

    public void SaveCharacterRotation()
    {
        // GameState copies exactly the first four entries, so the list needs at least four.
        this._gameState.SaveCharacterRotation(this._characterRotation.ToArray());
    }
    
    public EntitySaveObject[] LoadCharacterRotation()
    {
        return this._gameState.LoadCharacterRotation();
    }

    // Returns the next EntitySaveObject which aligns to which character are in the game combat turn
    public Entity GetNextEntity()
    {
        // Index 1 is the entity after the current one, so the list needs at least two entries.
        return this._gameRotation[1];
    }

    // Sets the game rotation for the character to turn into the next slot on the list
    public void RotateGameRotation()
    {
        // Rotates left by one: [A, B, C] becomes [B, C, A], so the entity that just played moves
        // to the end and index 0 is the next to act. An empty list throws here.
        Entity playedEntity = this._gameRotation[0];
        for (int i = 1; i < this._gameRotation.Count; i++)
        {
            this._gameRotation[i - 1] = this._gameRotation[i];
        }

        this._gameRotation[this._gameRotation.Count - 1] = playedEntity;
    }
    
    public List<Entity> GetGameRotation()
    {
        return this._gameRotation;
    }
    
    public void SetGameRotation(List<Entity> gameRotation)
    {
        this._gameRotation = gameRotation;
    }
    
    public void SaveGameRotation()
    {
        this._gameState.SaveGameRotation(this._gameRotation);
    }
    
    public EntitySaveObject[] LoadGameRotation()
    {
        return this._gameState.LoadGameRotation();
    }
}
