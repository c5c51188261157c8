/*
 * Spawns one attack prefab in each hand when asked. Each copy is parented to its hand so it
 * follows it, and is scaled uniformly by scale. A flag makes every later call do nothing.
 */
using UnityEngine;

public class AnimateAttack : MonoBehaviour
{
    public Rigidbody attackPrefab;
    public GameObject leftHand;
    public GameObject rightHand;
    public float scale = 0.2f;
    private bool instantiated;

    public void CreateAttack()
    {
        // instantiated is never reset in this class, so only the first call spawns the two
        // attacks.
        if (!instantiated)
        {
            // Parenting to the hand transform makes localScale below relative to the hand, not to
            // the world.
            var firstAttack = Instantiate(attackPrefab, leftHand.transform.position, leftHand.transform.rotation, leftHand.transform);
            firstAttack.transform.localScale = new Vector3(scale, scale, scale);
            var secondAttack = Instantiate(attackPrefab, rightHand.transform.position, rightHand.transform.rotation, rightHand.transform);
            secondAttack.transform.localScale = new Vector3(scale, scale, scale);
            instantiated = true;
        }
    }
}
