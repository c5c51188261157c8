using UnityEngine;

public class CameraController : MonoBehaviour
{

    public GameObject player;
    private Vector3 offset;

    // Start is called before the first frame update
    void Start()
    {
        // The offset is captured once, so the camera keeps its starting relative position and
        // never rotates with the player.
        this.offset = this.transform.position - this.player.transform.position;
    }

    // Update is called once per frame
    void LateUpdate()
    {
       this.transform.position = player.transform.position + offset;
    }
}
