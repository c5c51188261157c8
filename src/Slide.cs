using UnityEngine;

using UnityEngine.UI;
/// <summary>
/// Copies the slider's value into this Image's fill each frame, so the slider drives the bar.
/// </summary>
public class Slide : MonoBehaviour
{
    //the image you want to fill
    private Image Filler;
    //the slider, from where the script takes its value
    public Slider slider;
    // Use this for initialization
    void Start()
    {
        Filler = GetComponent<Image>();
    }
    // Update is called once per frame
    void Update()
    {
        // fillAmount is clamped to 0..1, so a slider range beyond that shows as empty or full.
        Filler.fillAmount = slider.value;
    }
}
