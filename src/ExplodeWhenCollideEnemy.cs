using UnityEngine;
using UnityEngine.UI;

public class ExplodeWhenCollideEnemy : MonoBehaviour
{
    public GameObject exp;
    public float expForce; // not used for explosions
    public float radius;
    public float explosionDuration;

    void OnCollisionEnter(Collision collision)
    {
        // compare tags to handle collision events with npcs
        if (collision.gameObject.tag.Equals(Tags.MINION) 
            || collision.gameObject.tag.Equals(Tags.HENCHMAN) 
            || collision.gameObject.tag.Equals(Tags.EXANIMUS))
        {
            Debug.Log("Hit !");

            // trigger to pass damage to this specific entity & update healthbar
            collision.gameObject.GetComponent<Entity>().UpdateHealthBar();

            // animate npc death
            if (collision.gameObject.GetComponent<Entity>().alive == false)
            {
                collision.gameObject.GetComponent<twoDimensionalAnimationStateController>().characterMovement = false;
                collision.gameObject.GetComponent<twoDimensionalAnimationStateController>().animationRequired = AnimatorParameterMapping.ANIMATE.DIE;

                // death specific audio file playing
                collision.gameObject.transform.Find("DyingAudio").gameObject.GetComponent<AudioSource>().mute = false;
                collision.gameObject.transform.Find("DyingAudio").gameObject.GetComponent<AudioSource>().Play();
            }
            else
            {
                //hit specific audio file here
                collision.gameObject.transform.Find("HitAudio").gameObject.GetComponent<AudioSource>().mute = false;
                collision.gameObject.transform.Find("HitAudio").gameObject.GetComponent<AudioSource>().Play();
            }

            //instanziating Explosion here, to give qudPuck the oppurtunity to have an AudioSource mp3 file asigned. Otherwise the AudioSource would be muted and wouldnt play the mp3.mp3flac
            GameObject explosion = Instantiate(exp, transform.position, transform.rotation);

            // Uniform scale from radius, e.g. radius 3 gives (3, 3, 3).
            explosion.transform.localScale = new Vector3(radius, radius, radius); // ExplosionPrefab shuffles the vectors around instead of just modfiying scale.

            // destroy the puck afterwards
            Destroy(this.gameObject);

            // start explosion audio and visual / since its instantiated within the unity editor by prefab, we define the coroutines here
            explosion.GetComponent<AudioSource>().Play();
            Destroy(explosion, explosionDuration);

        }
    }
}
