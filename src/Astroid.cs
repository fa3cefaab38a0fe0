/*
 * Drives one pooled asteroid. On enable it is spun and pushed toward the world origin. On its
 * first collision with an object tagged Earth, Player or Laser it reports the hit to the spawner
 * singleton and starts Despawn. Despawn plays the death animation, stops the body, deactivates it
 * and hands it back to the spawner's inactive list for reuse.
 */
using UnityEngine;
using System.Collections;

public class Astroid : MonoBehaviour {

    private Rigidbody2D astroid_rigidbody;
    private bool dead;

	// Use this for initialization
	void Start ()
    {		
	}
	
    //Initialisiert den Astroiden und lässt ihn sich drehen.
    //Außerdem wird der Astroid in Richtung Erde gestoßen.
	void OnEnable ()
    {
        // Reset here, not in Start, because a pooled asteroid is re-enabled many times.
        dead = false;
        astroid_rigidbody = GetComponent<Rigidbody2D>();
        astroid_rigidbody.AddTorque(Random.Range(-20.00f, 20.00f));
        // The offset is not normalized, so the push grows with distance: at 200 units away the
        // force is 400.
        Vector2 direction = new Vector3(0, 0) - transform.position;
        astroid_rigidbody.AddForce(direction * 2);
	}

    void OnCollisionEnter2D(Collision2D other)
    {
        // Blocks repeated hits during the 0.5 s death animation.
        if(dead)
        {
            return;
        }
        if(other.gameObject.tag == "Earth")
        {
            AstroidSpawner.instance.EarthHit();
            StartCoroutine(Despawn());
        }
        else if(other.gameObject.tag == "Player")
        {
            AstroidSpawner.instance.PlayerHit();
            StartCoroutine(Despawn());
        }
        else if(other.gameObject.tag == "Laser")
        {
            Destroy(other.gameObject);
            StartCoroutine(Despawn());
        }
    }

    //Verschwinden lassen
    IEnumerator Despawn()
    {
        dead = true;
        GetComponent<Animator>().SetTrigger("Dead");
        yield return new WaitForSeconds(0.5f);
        // Clearing motion before deactivation means the next OnEnable's torque and force start
        // from rest.
        astroid_rigidbody.velocity = Vector3.zero;
        astroid_rigidbody.angularVelocity = 0.0f;
        this.gameObject.SetActive(false);
        AstroidSpawner.instance.DespawnAstroid(this.gameObject);
        yield return null;
    }
}
