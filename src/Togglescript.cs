using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hides or shows a panel to match the toggle on the same object.
/// </summary>
public class Togglescript : MonoBehaviour
{
    private Toggle toggle;
    public GameObject Slider;
    // Start is called before the first frame update
    void Start()
    {
        toggle = GetComponent<Toggle>();

    }

    // Update is called once per frame
    void Update()
    {
        // Checked every frame, so the panel follows the toggle even when it is changed from code:
        // on hides it, off shows it.
        if (toggle.isOn == true)
        {
            Slider.SetActive(false);
        }
        else
        {
            Slider.SetActive(true);
        }
    }
}
