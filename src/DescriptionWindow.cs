/*
 * Shows a description line and the upcoming turn order. Awake finds seven timeline icons and two
 * text fields. Start registers the window with the game handler, which calls ChangeTimeline to
 * draw icons from the controller's game rotation. Every frame, Update writes either the pinned
 * importantMessage or a description of whatever the mouse points at.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DescriptionWindow : MonoBehaviour 
{
    public GameHandler gameHandler;

    /// <summary>
    /// Seven slots, matching the seven names in _IMAGELOCATIONS and the loop bound in Awake.
    /// </summary>
    public Image[] _images = new Image[7];
    public Text description;
    public Text textCurr;
    public string importantMessage;

    private string _TIMELINE = "Timeline";
    private string _STANDARDIMAGENAME = "characterIcon";
    private string _DESCRIPTION = "descriptionText";
    private string _NAMETEXT = "currentCharacterName";
    private string _ICONPATH = "";
    private string[] _IMAGELOCATIONS = {
        "currentCharacterBackground",
        "firstNextCharacterBackground", 
        "secondNextCharacterBackground", 
        "thirdNextCharacterBackground",
        "forthNextCharacterBackground",
        "fifthNextCharacterBackground",
        "sixthNextCharacterBackground"
    };

    private Ray ray;
    private RaycastHit hit;

    void Awake(){
        for (int i = 0; i < 7; i++)
        {
            // Each icon sits at Timeline/<location>/characterIcon<n>, e.g. i = 0 finds
            // currentCharacterBackground/characterIcon1.
            _images[i] = transform.Find(_TIMELINE)
                .Find(_IMAGELOCATIONS[i])
                .Find(_STANDARDIMAGENAME + (i+1).ToString())
                .GetComponent<Image>();
        }

        description = transform.Find(_DESCRIPTION).GetComponent<Text>();
        textCurr = transform.Find(_NAMETEXT).GetComponent<Text>();
    }

    public void Start()
    {
        this.gameHandler = GameInit.gameController.gameHandler;
        this.gameHandler.SubscribeWindow(this);
    }

    private void Update(){
        // A non-empty importantMessage overrides hover text on every frame until
        // SetImportantMessage is given a zero-length string.
        if(importantMessage.Length >= 1){
            description.text = importantMessage;
        }
        else{
            description.text = GetMouseHoverObject();
        }
    }

    public string GetMouseHoverObject(){

        string description = "";

        ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        
        // The ray comes from the main camera through the mouse position. If nothing is hit, only
        // the "Description:" header is returned. The tag checks run after the Entity check, so a
        // button tag wins over an Entity on the same collider.
        if(Physics.Raycast(ray, out hit)){
         
            if (hit.collider.TryGetComponent<Entity>(out Entity entity))
            {
                description = entity.type.ToString()
                    + " " + entity.description
                    +"\nCurrent Health: " + entity.currentHealth.ToString()
                    + "      Attack Damage: " + entity.normalAttack.ToString();
            }
            if (hit.collider.CompareTag("AttackButton"))
            {
                description = "Attack:" +
                              " Press this button to attack an enemy on an available grid.";
            }
            if (hit.collider.CompareTag("MoveButton"))
            {
                description = "Move:" +
                              " Press this button to move your character to an available grid.";
            }
        }

        return "Description: \n" + description;
    }

    public void SetImportantMessage(string importantMessage){
        this.importantMessage = importantMessage;
    }

    /// <summary>
    /// Update rewrites description.text every frame, so text set here shows for at most one frame.
    /// </summary>
    public void ChangeDescription(string description)
    {
        this.description.text = description;
    }

    public void ChangeTimeline()
    {
        // The rotation must hold at least seven entries, one per image, or indexing throws.
        List<Entity> rotation = GameInit.gameController.GetGameRotation();
        string imagePath;
        for (int i = 0; i < this._images.Length; i++)
        {

            // Only slot 0, the current turn, also sets the name text; every slot gets the sprite
            // named after its entity type.
            switch (rotation[i].type)
            {
                case Entity.EntityType.Igneos:
                    if (i == 0)
                    {
                        textCurr.text = "Igneos";
                    }
                    imagePath = this._ICONPATH + "Igneos";
                    break;

                case Entity.EntityType.Volta:
                    if (i == 0)
                    {
                        textCurr.text = "Volta";
                    }
                    imagePath = this._ICONPATH + "Volta";
                    break;

                case Entity.EntityType.Terbis:
                    if (i == 0)
                    {
                        textCurr.text = "Terbis";
                    }
                    imagePath = this._ICONPATH + "Terbis";
                    break;

                case Entity.EntityType.Kadal:
                    if (i == 0)
                    {
                        textCurr.text = "Kadal";
                    }
                    imagePath = this._ICONPATH + "Kadal";
                    break;
                case Entity.EntityType.Minion:
                    if (i == 0)
                    {
                        textCurr.text = "Minion";
                    }
                    imagePath = this._ICONPATH + "Minion";
                    break;
                case Entity.EntityType.Henchman:
                    if (i == 0)
                    {
                        textCurr.text = "Henchman";
                    }
                    imagePath = this._ICONPATH + "Henchman";
                    break;
                case Entity.EntityType.Exanimus:
                    if (i == 0)
                    {
                        textCurr.text = "Exanimus";
                    }
                    imagePath = this._ICONPATH + "Exanimus";
                    break;


                // Types outside the listed seven get a path with no type name.
                default:
                    imagePath = "";
                    break;
            }

            this._images[i].sprite = Resources.Load<Sprite>(imagePath);
        }
    }
}
