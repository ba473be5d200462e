/*
 * Kills the first Enemy entering its trigger, ignores later contacts, and destroys itself one
 * second later.
 */
using UnityEngine;

public class Trigger_die_enemy : MonoBehaviour {
	protected bool is_destroy;

	protected virtual void OnTriggerEnter2D(Collider2D other){
		if (is_destroy) {
			return;
		}
		if (other.tag == "Enemy") {
			other.GetComponent<Enemy> ().set_die ();
			is_destroy = true;
			Destroy (gameObject, 1.0f);
		}
	}
}
