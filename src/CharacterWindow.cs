/*
 * Fills one character panel from an Entity. Awake finds child images and text by fixed hierarchy
 * names, and it picks the richer layout (clipped icon and two inventory slots) only when the
 * object is named "GamePad". Start registers the window with the game handler under its
 * windowType. The handler then assigns an Entity through SetCharacter and calls ChangeUI each
 * frame, which sets bar fills and loads sprites from Resources. SetCharacter must run before the
 * first ChangeUI, because every update reads character.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterWindow : MonoBehaviour
{
    public enum WindowType{
        MAIN,
        SIDE1,
        SIDE2,
        SIDE3
    }

    public GameHandler gameHandler;
    public WindowType windowType;
    public Image _healthImage;
    public Image _experienceImage;
    public Image _characterIcon;
    public Text _nameText;
    public Image _inventorySlot1;
    public Image _inventorySlot2;

    private string _HEALTH_BAR = "playerHealthBar";
    private string _XP_BAR = "playerExperienceBar";
    private string _SUB_COMPONENT_BAR = "bar";
    private string _PLAYER_TEXT = "playerNameText";
    private string _ICON = "characterIcon";
    private string _INVENTORY = "inventory";
    private string _GAMEPAD = "GamePad";
    private string _ICON_PATH = "";

    public Entity character;

    void Awake(){
        // Each bar image is the child "bar" under its bar object; if a named child is missing,
        // Find returns null and the chained call throws.
        _healthImage = transform.Find(_HEALTH_BAR).Find(_SUB_COMPONENT_BAR).GetComponent<Image>();
        _experienceImage = transform.Find(_XP_BAR).Find(_SUB_COMPONENT_BAR).GetComponent<Image>();
        // The GamePad layout has no name text and the other layout has no inventory slots, so
        // ChangeUI branches on the same name check to touch only the references assigned here.
        if(gameObject.name.Equals(_GAMEPAD)){
            _characterIcon = transform.Find(_ICON)
                    .Find("clippingMask")
                    .Find("characterIconImage")
                    .GetComponent<Image>();
            _inventorySlot1 = transform.Find(_INVENTORY)
                    .Find("slot1Button")
                    .Find("item1Image")
                    .GetComponent<Image>();
            _inventorySlot2 = transform.Find(_INVENTORY)
                    .Find("slot2Button")
                    .Find("item2Image")
                    .GetComponent<Image>();
        }

        else{
            _characterIcon = transform.Find(_ICON).GetComponent<Image>();
            _nameText = transform.Find(_PLAYER_TEXT).GetComponent<Text>();
        }
    }

    public void Start()
    {
        // GameInit.gameController.gameHandler is assigned in GameHandler.Awake, and Awake calls
        // for a loaded scene's active objects finish before any Start, so the handler is available
        // here.
        gameHandler = GameInit.gameController.gameHandler;
        gameHandler.SubscribeWindow(this, this.windowType);
    }

    public void SetCharacter(Entity character)
    {
        this.character = character;
    }

    public void ChangeUI()
    {
        UpdateHealth();
        UpdateMana();
        if(gameObject.name.Equals(_GAMEPAD)){
            UpdateIconAndText(false);
            UpdateInventory();
        }

        else{
            UpdateIconAndText(true);
        }
    }

    private void UpdateHealth()
    {
        // The fill is current over max health, e.g. 30 of 100 gives 0.3; the float cast keeps the
        // division fractional.
        _healthImage.fillAmount = ((float)character.currentHealth / character.maxHealth);
    }

    private void UpdateMana()
    {
        // The experience bar image is driven by the mana ratio, computed the same way as health.
        _experienceImage.fillAmount = ((float)character.currentMana / character.maxMana);
    }

    private void UpdateIconAndText(bool updateText)
    {
        // Each sprite is loaded from Resources at the _ICON_PATH prefix plus the type name; entity
        // types other than these four leave the icon and name unchanged.
        switch (character.type)
        {
            case Entity.EntityType.Igneos:
                if(updateText){_nameText.text = "Igneos";}
                _characterIcon.sprite = Resources.Load<Sprite>(_ICON_PATH + "Igneos");
                break;

            case Entity.EntityType.Volta:
                if(updateText){_nameText.text = "Volta";}
                _characterIcon.sprite = Resources.Load<Sprite>(_ICON_PATH + "Volta");
                break;

            case Entity.EntityType.Kadal:
                if(updateText){_nameText.text = "Kadal";}
                _characterIcon.sprite = Resources.Load<Sprite>(_ICON_PATH + "Kadal");
                break;

            case Entity.EntityType.Terbis:
                if(updateText){_nameText.text = "Terbis";}
                _characterIcon.sprite = Resources.Load<Sprite>(_ICON_PATH + "Terbis");
                break;

            default:
                break;
        }
    }

    private void UpdateInventory()
    {
        // Item names come from ToString of the first two inventory entries and double as Resources
        // paths; an inventory with fewer than two items throws here.
        string imagePathOne = character.inventory[0].ToString();
        string imagePathTwo = character.inventory[1].ToString();
        _inventorySlot1.sprite = Resources.Load<Sprite>(imagePathOne);
        _inventorySlot2.sprite = Resources.Load<Sprite>(imagePathTwo);
    }

}
