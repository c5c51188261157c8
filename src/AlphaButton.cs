using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button with image background: override Minimum Alpha Threshold to 0.1
/// It sets the input.hittest threshold automatically.
/// </summary>
public class AlphaButton : MonoBehaviour
{
    /// <summary>
    /// Pixels with alpha below this value do not receive clicks.
    /// </summary>
    public float AlphaThreshold = 0.1f;

    private void Start()
    {
        // Needs an Image on the same object.
        this.GetComponent<Image>()
            .alphaHitTestMinimumThreshold = AlphaThreshold;
    }
}
