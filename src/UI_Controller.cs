/*
 * Handles keyboard input for the main character panel. R cycles through four characters and points
 * both main bars at the new one; UI_Bar notices the change and rebinds itself. D and H change the
 * current character's health by -1 and +1, and E adds 1 XP, all through CharacterStats. The
 * objectives text is pushed to its label every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_Controller : MonoBehaviour
{
    public GameObject mainHPbar;
    public GameObject mainXPbar;
    public GameObject fireCharacter;
    public GameObject lightningCharacter;
    public GameObject waterCharacter;
    public GameObject earthCharacter;

    public GameObject objectivesObject;
    public string objectivesText;

    private GameObject currentMainCharacter;
    /// <summary>
    /// Values 1 to 4 stand for fire, lightning, water and earth, and R steps 1→2→3→4→1.
    /// </summary>
    private int currentMainCharacterIndex;


    void Awake()
    {
        // Only the key handling starts at fire. The bars keep whatever character the scene gave
        // them until R is first pressed.
        this.currentMainCharacter = this.fireCharacter;
        this.currentMainCharacterIndex = 1;
    }

    void Update()
    {
        this.objectivesObject.GetComponent<TextMeshProUGUI>().SetText(this.objectivesText, true);

        if (Input.GetKeyDown(KeyCode.R))
        {
            switch (this.currentMainCharacterIndex)
            {
                case 1:
                    this.currentMainCharacter = this.lightningCharacter;
                    this.currentMainCharacterIndex = 2;
                    // Only connectedCharacter changes here; UI_Bar.Update detects the new
                    // component and moves its registration over.
                    this.mainHPbar.GetComponent<UI_Bar>().connectedCharacter = this.lightningCharacter;
                    this.mainXPbar.GetComponent<UI_Bar>().connectedCharacter = this.lightningCharacter;
                    break;
                case 2:
                    this.currentMainCharacter = this.waterCharacter;
                    this.currentMainCharacterIndex = 3;
                    this.mainHPbar.GetComponent<UI_Bar>().connectedCharacter = this.waterCharacter;
                    this.mainXPbar.GetComponent<UI_Bar>().connectedCharacter = this.waterCharacter;
                    break;
                case 3:
                    this.currentMainCharacter = this.earthCharacter;
                    this.currentMainCharacterIndex = 4;
                    this.mainHPbar.GetComponent<UI_Bar>().connectedCharacter = this.earthCharacter;
                    this.mainXPbar.GetComponent<UI_Bar>().connectedCharacter = this.earthCharacter;
                    break;
                case 4:
                    this.currentMainCharacter = this.fireCharacter;
                    this.currentMainCharacterIndex = 1;
                    this.mainHPbar.GetComponent<UI_Bar>().connectedCharacter = this.fireCharacter;
                    this.mainXPbar.GetComponent<UI_Bar>().connectedCharacter = this.fireCharacter;
                    break;
            }
            
        }

        //removing hp
        if (Input.GetKeyDown(KeyCode.D))
        {
            this.AffectCharacter(this.currentMainCharacter, EnumScript.StatType.health, -1);
        }

        //adding hp
        if (Input.GetKeyDown(KeyCode.H))
        {
            this.AffectCharacter(this.currentMainCharacter, EnumScript.StatType.health, 1);
        }

        //adding xp
        if (Input.GetKeyDown(KeyCode.E))
        {
            this.AffectCharacter(this.currentMainCharacter, EnumScript.StatType.xp, 1);
        }
    }

    /// <summary>
    /// Stat types other than health and xp fall through the switch and are ignored.
    /// </summary>
    private void AffectCharacter(GameObject character, EnumScript.StatType statType, int amount)
    {
        switch (statType)
        {
            case EnumScript.StatType.health:
                character.GetComponent<CharacterStats>().AffectHealth(amount);
                break;
            case EnumScript.StatType.xp:
                character.GetComponent<CharacterStats>().AffectExperience(amount);
                break;
        }
    }
}
