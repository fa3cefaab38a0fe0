/*
 * Fires a laser forward once on Start and removes it after 7 seconds, unless an asteroid has
 * destroyed it first.
 */
using UnityEngine;
using System.Collections;

public class Laser : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
        GetComponent<Rigidbody2D>().AddRelativeForce(Vector2.up * 1200);
        StartCoroutine(despawn());
	}
	
    IEnumerator despawn()
    {
        yield return new WaitForSeconds(7);
        Destroy(this.gameObject);
        yield return null;
    }

}
