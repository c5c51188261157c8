/*
 * Runs a turn-based grid battle as a state machine driven by levelState. Each frame, Update first
 * highlights the tile under the mouse, then acts on the current state. A player move goes
 * MoveInput, then StartMovement, then InitializeMovment, then Moving, where AnimateMovement steps
 * along the path each frame until it reaches NextTurn. A player attack goes AttackInput, then
 * AttackEnemy, then Attacking; the IsAttacking coroutine releases the wait and NextTurn follows.
 * On an enemy's turn, NextTurn marks the reachable tiles, and after a two-second EnemyThinking
 * delay AttackOrMoveToNearestCharacter either attacks or leaves a path to walk. The methods share
 * the path, pathLength and maxMoveDistance fields and the selected entity in level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelController : MonoBehaviour
{
    // set basic sequence in which states are entered/changed
    public CurrentlyWaitingFor levelState;

    // variables for pathfinding/positions
    public Level level;
    /// <summary>
    /// One grid object per tile, taken from level in Start. It stores the entity on that tile and
    /// whether the tile is a valid move target in the current turn.
    /// </summary>
    private Grid<ValidPosition> validPositions;
    private Pathfinding pathfinding;

    // camera
    private RTS_Cam.RTS_Camera RTSCamera; 

    // movement variables
    [SerializeField] int movementSpeed;
    /// <summary>
    /// Describes the path segment being walked: the node just left, the node being approached, and
    /// the straight distance between them.
    /// </summary>
    private Vector3 startPositionInCurrentNode, targetPositionInCurrentNode;
    private float distanceInCurrentNode;
    /// <summary>
    /// Holds the remaining waypoints. After InitializeMovment, path[0] is always the node currently
    /// being approached. A null value after AttackOrMoveToNearestCharacter means the enemy does not
    /// walk.
    /// </summary>
    private List<Vector3> path;
    /// <summary>
    /// Holds the node count of the path being walked. ChooseMovementAnimation uses it to pick
    /// between walk and run.
    /// </summary>
    private int pathLength;
    private int maxMoveDistance;

    /// <summary>
    /// Public flag: when set, the MoveInput or AttackInput state repaints the reachable tiles once
    /// and then clears it.
    /// </summary>
    public bool visualReset;
    /// <summary>
    /// Each flag means "still waiting" while true. A coroutine sets it to false, and Update sets it
    /// back to true once it has acted.
    /// </summary>
    private bool isEnemyThinking, isAttacking;
    /// <summary>
    /// Stores the tile highlighted last frame, so the highlight can be removed when the mouse moves
    /// to another tile.
    /// </summary>
    private int lastTileX, lastTileY;

    /// <summary>
    /// The player's turn rests in ButtonInput until outside code calls SwitchToMode. Win and Lose
    /// are end states with no action per frame.
    /// </summary>
    public enum CurrentlyWaitingFor{
        ButtonInput,
        MoveInput,
        AttackInput,
        EnemyAction,
        Moving,
        Win,
        Lose,
        Attacking,
        Rotate
    }
    
    // Start is called before the first frame update
    public void Start()
    {
        RTSCamera = GameObject.Find("RTS_Camera").GetComponent<RTS_Cam.RTS_Camera>();
        // Pulls the camera back along z from whatever it is following.
        RTSCamera.targetOffset.z = 7;
       
        // Registers this controller with the game controller before the Level is built with this
        // instance.
        GameInit.gameController.levelController = this;
        level = new Level(this);

        if (level.selectedCharacter != null) {
            RTSCamera.targetFollow = level.selectedCharacter.transform;
        }
        

        validPositions = level.validPositions;
        pathfinding = level.pathfinding;

        // Both flags start as true, so the EnemyAction and Attacking states wait until a coroutine
        // clears them.
        isEnemyThinking = true;
        isAttacking = true;

        ResetVisuals();
        level.tilemap.SetAllTempSprite();
        lastTileX = 0;
        lastTileY = 0;
        // This overrides any speed set in the inspector with 3 units per second.
        movementSpeed = 3;
    }

    // Update is called once per frame
    void Update()
    {
        // A middle click detaches the camera, and Space reattaches it to the active entity.
        if (Input.GetMouseButtonDown(2)){ 
            RTSCamera.targetFollow = null; 
        }
        if (Input.GetKeyDown(KeyCode.Space)){
            RTSCamera.targetFollow = level.selectedCharacter.transform; 
        }

        // highlightning of Tile
        Vector3 pos = HelpFunctions.GetMouseWorldPosition();

        level.tilemap.GetGrid().GetXZ(pos, out int tileX, out int tileY);
        // The highlight is redrawn only when the mouse enters a different tile, not every frame.
        if(lastTileX != tileX || lastTileY != tileY)
        {
            level.tilemap.RemoveHighlightTile(lastTileX, lastTileY);
            level.tilemap.HighlightTile(tileX, tileY);

            lastTileX = tileX;
            lastTileY = tileY;
        }

        // set all functionality to states
        switch (levelState)
        {
            default:
            break;

            // when player can select positions to move
            case CurrentlyWaitingFor.MoveInput:
                if (visualReset) { 
                    // Passing false paints move and attack colors for the player and refreshes the
                    // valid-move flags that StartMovement checks.
                    UpdateValidMovePositions(false); 
                    visualReset = false; }
                if (Input.GetMouseButtonDown(0)){
                    StartMovement();
                }
            break;

            // when player can attack enemy
            case CurrentlyWaitingFor.AttackInput:
                if (visualReset) {
                    UpdateValidMovePositions(false);
                    visualReset = false;
                }
                if (Input.GetMouseButtonDown(0)){
                    AttackEnemy();
                }
            break;
                    

            // when enemy can make an action
            case CurrentlyWaitingFor.EnemyAction:

                // This skips every frame until the two-second EnemyThinking coroutine started in
                // NextTurn has finished.
                if(isEnemyThinking) break;
                // func - move or attack
                AttackOrMoveToNearestCharacter();
                // if walked, move
                if (path != null){
                    Debug.Log("Enemy moved!");
                    InitializeMovment();
                    // This re-arms the wait for the next enemy turn, since the coroutine only
                    // clears the flag.
                    isEnemyThinking = true;
                }
                else{ // if attacked, wait for animation then next turn
                    Debug.Log("Enemy attacked!");
                    ResetVisuals();

                    // Turning off characterMovement and requesting ATTACK starts the attack
                    // animation, then the Attacking state waits for IsAttacking.
                    level.selectedCharacter.GetComponent<twoDimensionalAnimationStateController>().characterMovement = false;
                    level.selectedCharacter.GetComponent<twoDimensionalAnimationStateController>().animationRequired = AnimatorParameterMapping.ANIMATE.ATTACK;
                    StartCoroutine(IsAttacking());
                    SwitchToMode(CurrentlyWaitingFor.Attacking);

                    isEnemyThinking = true;
                }
            break;

            // while walking
            case CurrentlyWaitingFor.Moving:
                AnimateMovement();
            break;

            // if attacking with animation, after time passed -> go to next character
            case CurrentlyWaitingFor.Attacking: 
                // Holds the turn until the attack animation time from IsAttacking has passed, then
                // stops the animation and moves to the next entity.
                if(isAttacking) break;
                level.selectedCharacter.GetComponent<twoDimensionalAnimationStateController>().stopAnimation = true;
                isAttacking = true;
                NextTurn();
            break;

            // if need slight wait
            case CurrentlyWaitingFor.Rotate:
                // Rotate advances to the next entity one frame after the state is set.
                NextTurn();
            break;

            // button input is default behaviour 
            // win / lose switch scene in next turn/ lose game when char dies
            case CurrentlyWaitingFor.ButtonInput:
                break;
            case CurrentlyWaitingFor.Win: 
                break;
            case CurrentlyWaitingFor.Lose:
                break; 

        }
    }

    /// <summary>
    /// The wait length depends on the entity's attack slot: 1.5 seconds for SLOT_TWO and 7 seconds
    /// for any other slot.
    /// </summary>
    IEnumerator IsAttacking()
    {
        if (level.selectedCharacter.GetComponent<EntityMovementAnimationController>().attackSlot == AnimatorParameterMapping.ATTACK_SLOTS.SLOT_TWO){
            yield return new WaitForSeconds(1.5f); }
        else{
            yield return new WaitForSeconds(7f);}

        isAttacking = false;
    }

    IEnumerator EnemyThinking()
    {
        yield return new WaitForSeconds(2f);
        isEnemyThinking = false;
    }

    /// <summary>
    /// Repaints every tile as neutral, then hides the ones that are not walkable.
    /// </summary>
    void ResetVisuals()
    {
        level.tilemap.SetAllTilemapSprite(Tilemap.TilemapObject.TilemapSprite.Neutral);
        FixUnwalkableVisuals();
    }

    /// <summary>
    /// Tiles whose pathfinding node is marked unwalkable get the None sprite, so only usable ground
    /// keeps a visible tile.
    /// </summary>
    void FixUnwalkableVisuals()
    {
        for (int x = 0; x <= level.pathfinding.GetGrid().GetWidth(); x++)
        {
            for (int y = 0; y <= level.pathfinding.GetGrid().GetHeight(); y++)
            {
                if (!level.pathfinding.GetNode(x, y).isWalkable){
                    level.tilemap.SetTilemapSprite(x, y, Tilemap.TilemapObject.TilemapSprite.None);
                }
            }
        }
    }

    /// <summary>
    /// Targets the tile under the mouse. The attack happens only if that tile holds a living enemy
    /// whose path length is within the attacker's move range. Any other click is ignored and the
    /// state stays AttackInput.
    /// </summary>
    void AttackEnemy()
    {
        // if vector is zero something went wrong earlier
        Vector3 endPosition = HelpFunctions.GetMouseWorldPosition();
        if (endPosition == Vector3.zero) return;

        Vector3 startPosition = level.selectedCharacter.GetPosition();
        maxMoveDistance = level.selectedCharacter.maxMoveDistance;
        // This local hides the pathLength field, so the field keeps the value from the last
        // movement.
        int pathLength;
        level.pathfinding.FindPath(startPosition, endPosition, out path, out pathLength);
        Entity enemy = validPositions.GetGridObject(endPosition).GetEntity();

        // check if attack is valid
        if (enemy != null && enemy.alive && enemy.isEnemy && path != null && pathLength <= maxMoveDistance)
        {
            // rotate to entity
            rotateCharacter(enemy.transform.position);
            // Deals the attacker's normalAttack as negative health and costs the attacker 15 mana.
            enemy.ChangeHealth(-level.selectedCharacter.normalAttack);
            level.selectedCharacter.ChangeMana(-15);
            Debug.Log("Player attacked!");
            // Removes a killed enemy from its tile, so the tile counts as free in later
            // reachability checks.
            if (!enemy.alive) validPositions.GetGridObject(enemy.GetPosition()).RemoveEntity();

            // this is a better way to handle the animations
            level.selectedCharacter.GetComponent<twoDimensionalAnimationStateController>().characterMovement = false;
            level.selectedCharacter.GetComponent<twoDimensionalAnimationStateController>().animationRequired = AnimatorParameterMapping.ANIMATE.ATTACK;
            StartCoroutine(IsAttacking());
            SwitchToMode(CurrentlyWaitingFor.Attacking);
            ResetVisuals();
        }
    }

    /// <summary>
    /// Defeat is checked before victory, so if both sides are dead the Lose popup is shown.
    /// </summary>
    void NextTurn()
    {
        if (level.CharactersDead()) { SwitchToMode(CurrentlyWaitingFor.Lose);
            GameInit.gameController.SwitchSceneAdditive("LosingPopUp");
            return;
        }
        if (level.EnemiesDead()){ SwitchToMode(CurrentlyWaitingFor.Win);
            GameInit.gameController.SwitchSceneAdditive("WinningPopUp");
            return;
        }

        // next level entity's turn
        level.NextEntity();
        RTSCamera.targetFollow = level.selectedCharacter.transform;

        // enemy behaviour - enemy will search for nearest target
        if (level.selectedCharacter.isEnemy){
            // For an enemy, this call also sets the valid-move flags that
            // AttackOrMoveToNearestCharacter reads when it picks a tile to approach. It must
            // therefore run before the EnemyAction state acts.
            UpdateValidMovePositions(true);
            SwitchToMode(CurrentlyWaitingFor.EnemyAction);
            StartCoroutine(EnemyThinking());
        }
        
        // restart from not animating
        else
        {
            // Players wait in ButtonInput until a UI action switches the mode from outside.
            SwitchToMode(CurrentlyWaitingFor.ButtonInput);
        }

        //animator stuff
        level.selectedCharacter.GetComponent<twoDimensionalAnimationStateController>().stopAnimation = false;
        // Re-enables movement animation for the entity whose turn begins, after an attack turned
        // it off.
        level.selectedCharacter.GetComponent<twoDimensionalAnimationStateController>().characterMovement = true;
        Vector3 temp = HelpFunctions.GetMouseWorldPosition();

        // reset highlight tile
        level.tilemap.GetGrid().GetXZ(temp, out int tileX, out int tileY);
        // Redraws the highlight under the mouse after the tile colors were reset for the new turn.
        if (lastTileX == tileX || lastTileY == tileY)
        {
            level.tilemap.HighlightTile(tileX, tileY);
        }
    }

    // switch state of levelController (from outside)
    public void SwitchToMode(CurrentlyWaitingFor newMode)
    {
        // Called from outside, for example by UI buttons, to move between input modes.
        levelState = newMode;
    }

    /// <summary>
    /// Each frame the character moves toward targetPositionInCurrentNode at movementSpeed units per
    /// second. Example: a 2-unit segment at speed 3 and 0.02 s frames moves 0.06 per frame and is
    /// passed after about 34 frames. Progress is measured as distance from the segment's start
    /// node, and a segment counts as done once that distance exceeds the segment length.
    /// </summary>
    void AnimateMovement()
    {
        // current node passed -> continue with the next node of the path
        if (Vector3.Distance(startPositionInCurrentNode, level.selectedCharacter.transform.position) > distanceInCurrentNode)
        {
            // The node just passed becomes the new segment start, and removing it makes path[0]
            // the next target.
            startPositionInCurrentNode = path[0];
            path.RemoveAt(0);

            // path ended - therefore end walk
            if (path.Count == 0)
            {
                level.selectedCharacter.GetComponent<twoDimensionalAnimationStateController>().characterMovement = true;
                level.selectedCharacter.GetComponent<twoDimensionalAnimationStateController>().movementRequired = AnimatorParameterMapping.MOVEMENT.IDLE;
                // Snaps the character onto the exact final node, then records it on that tile so
                // later reachability checks treat the tile as occupied.
                level.selectedCharacter.transform.position = startPositionInCurrentNode;
                level.selectedCharacter.UpdatePosition();

                validPositions.GetGridObject(level.selectedCharacter.GetPosition()).SetEntity(level.selectedCharacter);
                NextTurn();
            }

            // if path goes on, calculate next step and play walk animation, else end turn
            else
            {
                rotateCharacter(path[0]);
                targetPositionInCurrentNode = path[0];
                distanceInCurrentNode = Vector3.Distance(targetPositionInCurrentNode, startPositionInCurrentNode);
                // Divides by the segment length to get a unit direction, so the speed does not
                // depend on node spacing.
                level.selectedCharacter.transform.position += (targetPositionInCurrentNode - startPositionInCurrentNode) / distanceInCurrentNode * movementSpeed * Time.deltaTime;
                ChooseMovementAnimation();
            }
        }

        // actual movement calculation per frame
        else
        {
            level.selectedCharacter.transform.position += (targetPositionInCurrentNode - startPositionInCurrentNode) / distanceInCurrentNode * movementSpeed * Time.deltaTime;
            ChooseMovementAnimation();
        }
        return;
    }

    /// <summary>
    /// A path of one or two nodes plays the walk animation. Longer paths run until only the final
    /// segment remains (path.Count is 1), and the idle animation plays during that last segment.
    /// </summary>
    public void ChooseMovementAnimation()
    {
        // play animation if it wasn't started yet (again)
        level.selectedCharacter.GetComponent<twoDimensionalAnimationStateController>().characterMovement = true;
        if (pathLength <= 2) {
            level.selectedCharacter.GetComponent<twoDimensionalAnimationStateController>().movementRequired = AnimatorParameterMapping.MOVEMENT.WALK_FORWARD;
            return; }
        else if (path.Count == 1) { 
            level.selectedCharacter.GetComponent<twoDimensionalAnimationStateController>().movementRequired = AnimatorParameterMapping.MOVEMENT.IDLE;
            return; }
        else level.selectedCharacter.GetComponent<twoDimensionalAnimationStateController>().movementRequired = AnimatorParameterMapping.MOVEMENT.RUN_FORWARD;
    }

    /// <summary>
    /// Flips the walkable flag of the pathfinding node under the mouse.
    /// </summary>
    void SetTileWalkability()
    {
        // toggle walkability of the node under the mouse
        Vector3 temp = HelpFunctions.GetMouseWorldPosition();
        level.pathfinding.GetGrid().GetXZ(temp, out int u, out int v);
        level.pathfinding.GetNode(u, v).SetIsWalkable(!level.pathfinding.GetNode(u, v).isWalkable);

    }

    /// <summary>
    /// The move happens only if a path exists, its length is within maxMoveDistance, and
    /// UpdateValidMovePositions has marked the target tile valid in this turn. A click on an
    /// invalid tile changes nothing except the path fields.
    /// </summary>
    void StartMovement()
    {
        // if vector is zero something went wrong earlier
        Vector3 endPosition = HelpFunctions.GetMouseWorldPosition();
        if (endPosition == Vector3.zero) return;

        int distance = 0;
        Vector3 startPosition = level.selectedCharacter.GetPosition();
        maxMoveDistance = level.selectedCharacter.maxMoveDistance;
        
        // calculate path
        level.pathfinding.FindPath(startPosition, endPosition, out path, out distance);
        // pathLength counts path nodes, including the start node.
        pathLength = path != null ? path.Count : 0;

        // check if walk is valid
        if(path != null && distance <= maxMoveDistance && validPositions.GetGridObject(endPosition).GetIsValidMovePosition()){
            InitializeMovment();

            // reset highlightning of selected tile
            level.tilemap.SetTilemapSprite(lastTileX, lastTileY, Tilemap.TilemapObject.TilemapSprite.Neutral);
            level.tilemap.HighlightTile(lastTileX, lastTileY);
        }
    }

    /// <summary>
    /// Requires a path of at least two nodes, because path[0] is the current position and path[1]
    /// is the first step. The entity is removed from its old tile here and registered on the new
    /// tile only when the walk ends.
    /// </summary>
    void InitializeMovment()
    {
        rotateCharacter(path[1]);
        
        validPositions.GetGridObject(level.selectedCharacter.GetPosition()).RemoveEntity();
        ResetVisuals();

        // first node = current position, second node first target node
        startPositionInCurrentNode = path[0];
        targetPositionInCurrentNode = path[1];
        distanceInCurrentNode = Vector3.Distance(targetPositionInCurrentNode, startPositionInCurrentNode);
        path.RemoveAt(0);
        SwitchToMode(CurrentlyWaitingFor.Moving);
    }

    /// <summary>
    /// Vector3.Angle gives an unsigned angle, and the y of the cross product supplies the turn
    /// direction. Example: facing +z toward a point on +x gives an angle of 90, the cross y is 1,
    /// so rotationY grows by 90.
    /// </summary>
    public void rotateCharacter(Vector3 toward)
    {
        float angle = Vector3.Angle(toward - level.selectedCharacter.transform.position, level.selectedCharacter.transform.forward);
        float sign = Mathf.Sign(Vector3.Cross(level.selectedCharacter.transform.forward, toward - level.selectedCharacter.transform.position).y);
        level.selectedCharacter.SetRotationY(level.selectedCharacter.rotationY + (angle * sign));
    }

    /// <summary>
    /// Clears every tile's valid flag, then tests each walkable tile in the square of side
    /// 2*maxMoveDistance+1 around the entity. Each candidate costs one path search, so a range of 3
    /// means up to 49 searches. Only empty tiles reached within range become valid move targets.
    /// </summary>
    void UpdateValidMovePositions(bool enemyTurn)
    {
        validPositions.GetXZ(level.selectedCharacter.GetPosition(), out int x, out int y);
        maxMoveDistance = level.selectedCharacter.maxMoveDistance;
        level.tilemap.SetAllTilemapSprite(Tilemap.TilemapObject.TilemapSprite.Neutral);

        for (int l = 0; l < validPositions.GetWidth(); ++l)
        {
            for (int w = 0; w < validPositions.GetHeight(); ++w)
            {
                validPositions.GetGridObject(l, w).SetIsValidMovePosition(false);
            }
        }
        
        // positions to move
        for (int i = x - maxMoveDistance; i <= x + maxMoveDistance; i++)
        {
            for (int j = y - maxMoveDistance; j <= y + maxMoveDistance; j++)
            {
                if (pathfinding.IsWalkable(i, j))
                {
                    // These locals hide the fields, so this scan never changes the path being
                    // walked.
                    List<Vector3> path; int pathLength;
                    pathfinding.FindPath(x, y, i, j, out path, out pathLength);
                    
                    // valid movePositions
                    if (path != null && pathLength <= maxMoveDistance)
                    {
                        Entity entity = validPositions.GetGridObject(i, j).GetEntity();
                        if (entity == null)
                        {
                            if (enemyTurn) level.tilemap.SetTilemapSprite(i, j, Tilemap.TilemapObject.TilemapSprite.Enemy);
                            else level.tilemap.SetTilemapSprite(i, j, Tilemap.TilemapObject.TilemapSprite.Move);
                            validPositions.GetGridObject(i, j).SetIsValidMovePosition(true);
                        }

                        // invalid (occupied) positions
                        // color of invalid attack depends on are valid, out of player turn
                        if (entity != null)
                        {
                            if (entity.isEnemy && !enemyTurn)
                            { // if player turn color red else color by type of character attack 
                                // On the player's turn, enemies in range show as PossibleAttack
                                // outside MoveInput and as Invalid in MoveInput.
                                if(levelState == CurrentlyWaitingFor.MoveInput)
                                    level.tilemap.SetTilemapSprite(i, j, Tilemap.TilemapObject.TilemapSprite.Invalid);
                                else
                                    level.tilemap.SetTilemapSprite(i, j, Tilemap.TilemapObject.TilemapSprite.PossibleAttack);
                            }
                            else
                            {
                                level.tilemap.SetTilemapSprite(i, j, Tilemap.TilemapObject.TilemapSprite.Invalid);
                            }
                        }
                    }
                }
            }
        }
        FixUnwalkableVisuals();
    }

    /// <summary>
    /// Resets path to null first, because the EnemyAction state reads a null path as an attack.
    /// </summary>
    void AttackOrMoveToNearestCharacter()
    {
        path = null;
        validPositions.GetXZ(level.selectedCharacter.GetPosition(), out int x, out int y);
        maxMoveDistance = level.selectedCharacter.maxMoveDistance;

        // check all characters to find nearest character
        Entity nearestCharacter = GameInit.gameController.GetCharacterRotation()[0];
        // The large starting value lets the first living character's path length replace it. The
        // first entry of the rotation is the fallback target.
        int leastWay = 999999;
        List<Vector3> path_temp; int pathLength_temp;
        foreach (Entity character in GameInit.gameController.GetCharacterRotation()){
            if (character.alive){
                validPositions.GetXZ(character.GetPosition(), out int u, out int v);
                pathfinding.FindPath(x, y, u, v, out path_temp, out pathLength_temp);
                if (pathLength_temp < leastWay)
                {
                    nearestCharacter = character;
                    leastWay = pathLength_temp;
                }
            }
        }
        validPositions.GetXZ(nearestCharacter.GetPosition(), out int a, out int b);        

        // if character is direct enemy -> attack
        if (leastWay <= maxMoveDistance) 
        {
            rotateCharacter(nearestCharacter.transform.position);
            nearestCharacter.ChangeHealth(-level.selectedCharacter.normalAttack);
            level.selectedCharacter.ChangeMana(-10);
            if(!nearestCharacter.alive) validPositions.GetGridObject(nearestCharacter.GetPosition()).RemoveEntity();
            path = null;
            return;
        }

        // if character needs to be approached -> walk
        // search for best tile to attack on

        int distance = 999999;
        bool foundAPath = false;
        int x_save = 0;
        int y_save = 0;

        // choose the reachable tile closest to the target character
        for (int i = x - maxMoveDistance; i <= x + maxMoveDistance; i++)
        {
            for (int j = y - maxMoveDistance; j <= y + maxMoveDistance; j++)
            {
                // Only tiles flagged valid by UpdateValidMovePositions in NextTurn are considered,
                // so these are empty tiles the enemy can reach this turn.
                if (pathfinding.IsWalkable(i, j) && validPositions.GetGridObject(i, j).GetIsValidMovePosition())
                {
                    pathfinding.FindPath(i, j, a, b, out path_temp, out pathLength_temp);
                    // A strict comparison keeps the first tile found when two tiles tie on path
                    // length.
                    if (pathLength_temp < distance)
                    {
                        foundAPath = true;
                        distance = pathLength_temp;
                        x_save = i;
                        y_save = j;
                    }
                }
            }
        }

        if (foundAPath)
        {
            pathfinding.FindPath(x, y, x_save, y_save, out path, out int pathDistance);
            // pathLength is set to the node count so ChooseMovementAnimation can pick the enemy's
            // animation.
            pathLength = path.Count;
        }
    }
}
