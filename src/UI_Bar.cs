/*
 * Draws one stat of a character as a colored bar with value text. In Start it reads the values
 * from the character's CharacterStats and registers with it, after which the character calls
 * ChangeValue whenever the stat changes. Update resizes the fill and rewrites the text every
 * frame. It also notices when connectedCharacter now points to a different CharacterStats,
 * deregisters from the old one and runs Start again to bind to the new one.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_Bar : MonoBehaviour
{
    public EnumScript.StatType barType;
    public GameObject connectedCharacter;
    public GameObject visualBarPart;
    public GameObject visualTextPart;

    private float _barWidth = 1f;
    private float _barCurrentValuePercentage = 1f;
    private int _barCurrentValue = 1;
    private int _barMaxValue = 1;
    /// <summary>
    /// Stores the instance ID of the CharacterStats this bar registered with, so a reassigned
    /// connectedCharacter can be detected.
    /// </summary>
    private int _characterCheck;
    private GameObject _oldConnectedCharacter;

    // Start is called before the first frame update
    void Start()
    {
        _barMaxValue = this.connectedCharacter.GetComponent<CharacterStats>().GetMaxValue(this.barType);
        _barCurrentValue = this.connectedCharacter.GetComponent<CharacterStats>().GetCurrentValue(this.barType);
        // The float cast avoids integer division. A max value of 0 gives Infinity, or NaN when the
        // current value is also 0.
        _barCurrentValuePercentage = (float)_barCurrentValue / _barMaxValue;
        this.connectedCharacter.GetComponent<CharacterStats>().BarAddToFittingCollection(this.gameObject, this.barType);
        this._characterCheck = this.connectedCharacter.GetComponent<CharacterStats>().GetInstanceID();
        this._oldConnectedCharacter = this.connectedCharacter;

        this.visualBarPart.GetComponent<Image>().color = BarColor(this.barType);
    }

    // Update is called once per frame
    void Update()
    {
        // The fill takes this bar's own width scaled by the fraction. For example, 200 * 0.25
        // gives 50.
        _barWidth = this.GetComponent<RectTransform>().sizeDelta.x * _barCurrentValuePercentage;
        this.visualBarPart.GetComponent<RectTransform>().SetSizeWithCurrentAnchors
            (RectTransform.Axis.Horizontal, _barWidth);

        // Moves the separator 5 percent further right per decimal digit: 7 gives 10, 42 gives 15,
        // and 150 gives 20. At 0 the logarithm is negative infinity, so the value is set to 10
        // instead.
        int logAmount = 10 + (int)Mathf.Log(_barCurrentValue, 10) * 5;
        if (_barCurrentValue == 0)
        {
            logAmount = 10;
        }

        this.visualTextPart.GetComponent<TextMeshProUGUI>().SetText(" {0} <pos={1}%>| {2}", _barCurrentValue, 
            logAmount,_barMaxValue);

        // When this fires, Start also updates _oldConnectedCharacter and _characterCheck, so the
        // switch is handled once per reassignment.
        if(this.connectedCharacter.GetComponent<CharacterStats>().GetInstanceID() != this._characterCheck)
        {
            this._oldConnectedCharacter.GetComponent<CharacterStats>().BarRemoveFromFittingCollection(this.gameObject, this.barType);
            this.Start();
        }
    }

    public void ChangeValue()
    {
        _barCurrentValue = this.connectedCharacter.GetComponent<CharacterStats>().GetCurrentValue(this.barType);
        _barMaxValue = this.connectedCharacter.GetComponent<CharacterStats>().GetMaxValue(this.barType);
        _barCurrentValuePercentage = (float)_barCurrentValue / _barMaxValue;
    }

    /// <summary>
    /// Health draws red, xp green, and any other type black.
    /// </summary>
    public Color BarColor(EnumScript.StatType type)
    {
        switch (type)
        {
            case EnumScript.StatType.health:
                return new Color(1f, 0f, 0f, 1f);
            case EnumScript.StatType.xp:
                return new Color(0f, 1f, 0f, 1f);
            default:
                return new Color(0f, 0f, 0f, 1f);
        }
    }
}
