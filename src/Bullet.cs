using System.Collections;
using UnityEngine;

/// <summary>
/// A shot that flies from where it was made to a target and goes; the trigger it inherits kills
/// the first enemy it touches.
/// </summary>
public class Bullet : Trigger_die_enemy {
	public void Move(Vector3 position){
		StartCoroutine (fly (position));
	}

	//5帧飞到, 再等一帧让触发器检测
	IEnumerator fly(Vector3 end){
		Vector3 start = transform.position;
		for (int i = 1; i <= 5; i++) {
			yield return null;
			transform.position = start + (end - start) * (i / 5f);
		}
		yield return null;
		Destroy (gameObject);
	}
}
