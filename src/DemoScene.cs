/*
 * Wires two buttons to tilt the main camera to 45 or 90 degrees about its local X axis. The
 * camera's transform is captured once at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class DemoScene : MonoBehaviour
{
    public Button btn45;
    public Button btn90;

    void Start()
    {
        Transform camT = Camera.main.transform;

        btn45.onClick.AddListener(() => SetXRotation(camT, 45f));
        btn90.onClick.AddListener(() => SetXRotation(camT, 90f));
    }

    private void SetXRotation(Transform t, float angle)
    {
        // Preserve current Y and Z, change X
        t.localEulerAngles = new Vector3(angle, t.localEulerAngles.y, t.localEulerAngles.z);
    }
}
