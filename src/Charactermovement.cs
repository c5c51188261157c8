/*
 * Each left click casts a ray from the main camera at the mouse. If it hits a collider, the object
 * jumps to a snapped grid point at height 1 with a fixed rotation.
 */
using UnityEngine;

public class Charactermovement : MonoBehaviour
{
    public bool nowMoving = true;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // nowMoving is public and gates the click, so other code can switch clicking off.
        if (Input.GetMouseButtonDown(0) && nowMoving == true)
        {
            Clicked();
        }
    }

    private void Clicked()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hitInfo;
        if (Physics.Raycast(ray, out hitInfo))
        {
            Debug.Log(hitInfo.point);
            // x snaps to odd multiples and z to even multiples of 2. For example, a hit at x 4.2
            // gives (3.2/2 = 1.6 → 2) * 2 + 1 = 5. A hit at z 4.2 gives 2.1 → 2 → 4.
            float x = (float)System.Math.Round((hitInfo.point.x - 1) / 2, 0, System.MidpointRounding.AwayFromZero) * 2 + 1f;
            float y = 1f;
            float z = (float)System.Math.Round(hitInfo.point.z / 2, 0, System.MidpointRounding.AwayFromZero) * 2;
            Debug.Log(x.ToString() + ", " + y.ToString() + ", " + z.ToString());
            transform.SetPositionAndRotation(new Vector3(x, y, z), new Quaternion(0, 0, -1, 0));
        }
    }
}
