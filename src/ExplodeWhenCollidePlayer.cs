using UnityEngine;
using UnityEngine.UI;

public class ExplodeWhenCollidePlayer : MonoBehaviour
{
    public GameObject exp;
    public float expForce; // not used for explosions
    public float radius;
    public float explosionDuration;

    void OnCollisionEnter(Collision collision)
    {
        // compare tags to handle collision events with players
        if (collision.gameObject.tag.Equals(Tags.IGNEOS) 
            || collision.gameObject.tag.Equals(Tags.TERBIS) 
            || collision.gameObject.tag.Equals(Tags.VOLTA) 
            || collision.gameObject.tag.Equals(Tags.KADAL))
        {
            // animate player death
            if (collision.gameObject.GetComponent<Entity>().alive == false)
            {
                collision.gameObject.GetComponent<twoDimensionalAnimationStateController>().characterMovement = false;
                collision.gameObject.GetComponent<twoDimensionalAnimationStateController>().animationRequired = AnimatorParameterMapping.ANIMATE.DIE;

                // death specific audio file playing
                collision.gameObject.transform.Find("DyingAudio").gameObject.GetComponent<AudioSource>().mute = false;
                collision.gameObject.transform.Find("DyingAudio").gameObject.GetComponent<AudioSource>().Play();
            }

            Debug.Log("Hit !");

            //instanziating Explosion here, to give qudPuck the oppurtunity to have an AudioSource mp3 file asigned. Otherwise the AudioSource would be muted and wouldnt play the mp3.mp3flac
            GameObject explosion = Instantiate(exp, transform.position, transform.rotation);

            explosion.transform.localScale = new Vector3(radius, radius, radius); // ExplosionPrefab shuffles the vectors around instead of just modfiying scale.

            // destroy the puck afterwards
            Destroy(this.gameObject);

            // start explosion audio and visual / since its instantiated within the unity editor by prefab, we define the coroutines here
            explosion.GetComponent<AudioSource>().Play();
            // The explosion object lives explosionDuration seconds, e.g. 2 removes it two seconds
            // after impact.
            Destroy(explosion, explosionDuration);

        }
    }
}
