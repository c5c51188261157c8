/*
 * On each left click, casts a ray from this camera through the mouse. If the hit object carries
 * targetsTag, RTS_Camera follows it; any other hit object clears the target. A click that hits
 * nothing leaves the current target unchanged.
 */
using UnityEngine;
using RTS_Cam;

[RequireComponent(typeof(RTS_Camera))]
public class TargetSelector : MonoBehaviour
{
    public string targetsTag;
    private RTS_Camera cam;
    new private Camera camera;

    void Start()
    {
        // Both components are read from this same object, and the RequireComponent attribute keeps
        // RTS_Camera present.
        cam = (RTS_Camera)gameObject.GetComponent(typeof(RTS_Camera));
        camera = (Camera)gameObject.GetComponent(typeof(Camera));
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            if (Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit))
            {
                if (hit.transform.CompareTag(targetsTag))
                {
                    cam.SetTarget(hit.transform);
                    return;
                }
                cam.ResetTarget();
            }
        }
    }
}
