/*
 * Pans this object while the camera key is held (the middle mouse button by default). It moves on
 * the world XZ plane by the mouse offset from where the press began.
 */
using UnityEngine;

public class CameraClickAndDrag : MonoBehaviour
{
    private Vector3 dragOrigin;
    public float dragSpeed = 2;
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(InputKeyMapping.MOVE_CAMERA))
        {
            dragOrigin = Input.mousePosition;
            return;
        }

        if (!Input.GetKey(InputKeyMapping.MOVE_CAMERA)) return;

        // dragOrigin stays fixed while the key is held, so a steady offset keeps panning every
        // frame. Viewport units make the speed independent of screen resolution.
        Vector3 pos = Camera.main.ScreenToViewportPoint(Input.mousePosition - dragOrigin);
        Vector3 move = new Vector3(pos.x * dragSpeed, 0, pos.y * dragSpeed);
        transform.Translate(move, Space.World);
    }
}
