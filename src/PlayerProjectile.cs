/*
 * Moves straight each physics step, and after its duration it shrinks to nothing over SHRINK_TIME
 * and is destroyed. Touching the player stops that timer and detaches it, and it rises two units
 * and then homes in on the target's first child. On arrival it damages the target and leaves a
 * particle effect.
 */
using System.Collections;
using UnityEngine;

public class PlayerProjectile : MonoBehaviour {

	public const float SHRINK_TIME = 0.5f;

	public ParticleSystem deathEffect;

	public float speed = 1.0f;
	public float duration = 2.0f;

	Vector3 direction;

	float timer;
	Vector3 startScale;

	const float SEEK_TIME = 0.5f;
	Coroutine routine;
	Enemy target;

	private void Start() {
		startScale = transform.localScale;
	}

	public void Setup(Vector3 _direction, Enemy _target) {
		direction = _direction;
		target = _target;
		routine = StartCoroutine(Movement());
	}

	IEnumerator Movement() {
		// Waits a frame so that Start has recorded startScale before any shrinking.
		yield return null;
		while(true) {
			timer += Time.deltaTime;
			if(timer > duration) {
				float extraTime = timer - duration;
				// E.g. with duration 2 and SHRINK_TIME 0.5, scale is 0.5 at 2.25 seconds and
				// reaches 0 at 2.5.
				float scale = Mathf.Clamp01(1f - extraTime / SHRINK_TIME);
				transform.localScale = startScale * scale;
				if(scale == 0) {
					Destroy(gameObject);
				}
			}

			yield return null;
		}
	}

	IEnumerator SeekEnemy() {
		if(target == null) {
			yield break;
		}

		if(routine != null) {
			StopCoroutine(routine);
		}

		transform.parent = null;
		Vector3 startPos = transform.position;
		float timer = 0;
		while(timer < SEEK_TIME) {
			timer += Time.deltaTime;
			// The square-root curve rises fast and then eases; the squared curve below starts slow
			// and speeds up toward the target.
			float lerpAmount = Mathf.Pow(timer / SEEK_TIME, 0.5f);
			transform.position = Vector3.Lerp(startPos, startPos + Vector3.up * 2, lerpAmount);
			yield return null;
		}

		transform.position = startPos + Vector3.up * 2f;
		startPos = transform.position;
		timer = 0;
		// A target destroyed on the way, say by another shot, ends the flight where it is.
		while(timer < SEEK_TIME && target != null) {
			timer += Time.deltaTime;
			float lerpAmount = Mathf.Pow(timer / SEEK_TIME, 2);
			transform.position = Vector3.Lerp(startPos, target.transform.GetChild(0).position, lerpAmount);
			yield return null;
		}

		if(target != null) {
			target.Damage();
		}
		
		if(deathEffect != null) {
			GameObject death = Instantiate(deathEffect.gameObject, transform.position, Quaternion.identity);
			Destroy(death, 1);
		}
		Destroy(gameObject);
	}
	
	private void FixedUpdate() {
		transform.Translate(direction * speed * Time.fixedDeltaTime);
	}

	private void OnTriggerEnter(Collider _col) {
		if(_col.CompareTag("Player")) {
			StartCoroutine(SeekEnemy());
		}
	}
}
