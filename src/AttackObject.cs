/*
 * Removes an attack object once it has moved farther than MaxDistance in a straight line from its
 * position at Start, checked every frame. A collision only logs a message.
 */
using UnityEngine;

public class AttackObject : MonoBehaviour
{
    private Vector3 start;
    public float MaxDistance = 50;

    public GameObject exp;
    public float expForce;
    public float radius;
    public float explosionDuration;

    // Use this for initialization
    void Start()
    {
        start = this.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // For example, fired from the origin with MaxDistance 50, it is destroyed on the first
        // frame its distance passes 50 units.
        if ((this.transform.position - start).magnitude > MaxDistance)
        {
            Destroy(this.gameObject);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        Debug.Log("Hit !");
    }
}
