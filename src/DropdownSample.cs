/*
 * On click, writes both dropdowns' selected indexes into the text label, or shows an error message
 * instead.
 */
using UnityEngine;
using TMPro;

public class DropdownSample : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI text;
    [SerializeField]
    private TMP_Dropdown dropdownWithoutPlaceholder;
    [SerializeField]
    private TMP_Dropdown dropdownWithPlaceholder;

    public void OnButtonClick()
    {
        // Only the placeholder dropdown is checked; a value of -1 means no option has been chosen
        // yet.
        text.text = dropdownWithPlaceholder.value > -1 ? ("Selected values:\n" + (dropdownWithoutPlaceholder.value).ToString() + " - " + (dropdownWithPlaceholder.value).ToString()) :
            "Error: Please make a selection";
    }
}
