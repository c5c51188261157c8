/*
 * Animates a world-space health bar under an Entity. Awake subscribes to the parent Entity's
 * OnHealthPctChanged. Each change starts a coroutine that eases the fill from its current value to
 * the new fraction over 0.2 seconds. LateUpdate keeps the bar turned toward the main camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
    [SerializeField] private Image forgroundImage; //health bar
    private float updateSpeedSeconds;

    private void Awake()
    {
        // GetComponentInParent also checks this object itself, and it throws if no Entity is
        // found.
        GetComponentInParent<Entity>().OnHealthPctChanged += HandleHealthChanged;
        updateSpeedSeconds = 0.2f; //hit animation
    }

    private void HandleHealthChanged(float pct) 
    {
        StartCoroutine(ChangeToPct(pct));
    }

    private IEnumerator ChangeToPct(float pct) 
    {
        float preChangePct = forgroundImage.fillAmount;
        float elapsed = 0f;

        // Fill steps by elapsed / 0.2, e.g. 0.05 s frames give 25%, 50%, 75% and 100% of the
        // change. After the loop, the fill is set exactly, because elapsed usually overshoots.
        while (elapsed < updateSpeedSeconds)
        {

            elapsed += Time.deltaTime;
            forgroundImage.fillAmount = Mathf.Lerp(preChangePct, pct, elapsed / updateSpeedSeconds);
            yield return null;
        }

        forgroundImage.fillAmount = pct;


        // Only an exact zero hides the foreground and the "background" child.
        if (pct == 0)
        {
            forgroundImage.gameObject.SetActive(false);
            transform.Find("background").gameObject.SetActive(false);
        }

    }

    private void LateUpdate()
    {
        transform.LookAt(Camera.main.transform);
        // Faces the camera while zeroing roll, which keeps the bar upright.
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0);
    }
}
