/*
 * Enemy shot that travels straight and shrinks away after its duration. It kills the player on
 * contact, crediting the owner's stats, and bursts on hitting an enemy.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {

	public const float SHRINK_TIME = 0.5f;

	public ParticleSystem deathEffect;

	public float speed = 1.0f;
	public float duration = 2.0f;

	Vector3 direction;

	float timer;
	Vector3 startScale;

	//Trove Info
	EnemyInfo ownerInfo;

	private void Start() {
		startScale = transform.localScale;
	}

	/// <summary>
	/// Must be called before the shot reaches the player, since that hit records stats from
	/// ownerInfo.
	/// </summary>
	public void Setup(Vector3 _direction, EnemyInfo _ownerInfo) {
		ownerInfo = _ownerInfo;
		direction = _direction;
	}

	private void Update() {
		timer += Time.deltaTime;
		if(timer > duration) {
			float extraTime = timer - duration;
			float scale = Mathf.Clamp01(1f - extraTime / SHRINK_TIME);
			transform.localScale = startScale * scale;
			if(scale == 0) {
				Destroy(gameObject);
			}
		}
	}

	private void FixedUpdate() {
		transform.Translate(direction * speed * Time.fixedDeltaTime);
	}

	void OnTriggerEnter(Collider _col){
		if(_col.tag == "Player") {
			Trove.AdjustStat(ownerInfo.name, ownerInfo.tier, "times_died_to", 1);
			GameManager.Instance.player.Death();
		} else if(_col.tag == "Enemy") {
			if(deathEffect != null) {
				GameObject death = Instantiate(deathEffect.gameObject, transform.position, Quaternion.identity);
				Destroy(death, 1);
			}
			// Touching the player leaves the shot in place; only enemy hits destroy it.
			Destroy(gameObject);
		}
	}
}
