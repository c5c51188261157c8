/*
 * Moves a character tank-style from the Vertical and Horizontal input axes. Vertical drives it
 * along its own forward direction, and Horizontal turns it about its own up axis; both are scaled
 * by frame time. When moveWithCharacter is set, the camera is placed every frame so that it keeps
 * the position and rotation it had relative to the character at Start.
 */
using UnityEngine;

public class CharacterController : MonoBehaviour
{
    public float Speed = 1.5f;
    public float RotationalSpeed = 120;
    public bool moveWithCharacter;
    public GameObject Camera;

    private Vector3 _startCameraOffset;
    private Quaternion _startCameraRotation;

    // Use this for initialization
    void Start()
    {
        //caching starting camera rotation/position
        _startCameraOffset = transform.InverseTransformDirection(Camera.transform.position - transform.position);
        // Storing the camera's rotation relative to the character lets Update restore the same
        // view after the character turns.
        _startCameraRotation = Quaternion.Inverse(transform.rotation) * Camera.transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        float deltaTime = Time.deltaTime;
        //basic speed
        if (Mathf.Abs(Input.GetAxis("Vertical")) > 0.1f)
        {
            // A 0.1 dead zone on the axis filters stick noise; speed scales with the axis value,
            // so half input moves at half of Speed units per second.
            transform.position += transform.forward * (Input.GetAxis("Vertical") * Speed * deltaTime);
        }

        //rotation towards left or right
        if (Mathf.Abs(Input.GetAxis("Horizontal")) > 0.1f)
        {
            // Multiplying on the right rotates about the character's local up axis; for example,
            // full input at 120 degrees per second over a 0.02 s frame turns 2.4 degrees.
            transform.rotation *= Quaternion.AngleAxis(RotationalSpeed * deltaTime * Input.GetAxis("Horizontal"), Vector3.up);
        }

        // update camera if needed
        if (moveWithCharacter)
        {
            Camera.transform.rotation = transform.rotation * _startCameraRotation;
            // The cached offset is turned back into world space with the current rotation, so the
            // camera orbits along with the character's turns.
            Camera.transform.position = transform.position + transform.TransformDirection(_startCameraOffset);
        }
    }
}
