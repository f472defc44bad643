/*
 * Base for enemies: subclasses set up from a spawn row and EnemyInfo, while this class handles
 * dying, killing the player and Trove stats. Enemies that can fall test the ground every 0.1
 * seconds and fall once no steppable Space is below them. A death either hides the enemy at once,
 * with an effect and camera shake, or runs a sinking fade. Both paths end in
 * GameManager.RemoveEnemy.
 */
using System.Collections;
using UnityEngine;

public abstract class Enemy : MonoBehaviour {

	public bool isBoss;

	public enum SpawnMethod { Side, Center, Any, Nonedge };
	public bool falling { get; protected set; }

	public DefeatMethod defeatMethod;
	public SpawnMethod spawnMethod;

	public bool canFall;

	[Range(0, 1)]
	public float deathTrauma = 0.1f;
	public GameObject deathEffect;

	/// <summary>
	/// Non-null once a fall has begun; Death uses it to ignore any later calls.
	/// </summary>
	Coroutine fallRoutine;

	public EnemyInfo info;

	#region Spawning

	private void Start() {
		if(canFall) {
			StartCoroutine(CheckingSpace());
		}
	}
	IEnumerator CheckingSpace() {
		// Polling stops once CheckSpace returns false, which happens only after it has started a
		// death.
		while(CheckSpace()) {
			yield return Wait.Time(0.1f);
		}
	}
	public virtual bool CheckSpace() {
		RaycastHit hit;
		if(Physics.Raycast(transform.position, Vector3.down, out hit, float.MaxValue, GameManager.Instance.SpaceMask)) {
			Space space = hit.collider.GetComponent<Space>();
			if(space == null || !space.steppable) {
				Death(true);
				return false;
			}
		} else {
			Death(true);
			return false;
		}
		return true;
	}

	public abstract void Setup(Row _spawnRow, EnemyInfo _info);

	#endregion

	public virtual void Damage() {}
	public void KillPlayer(bool _fall = false) {
		Trove.AdjustStat(info.name, info.tier, "times_died_to", 1);
		GameManager.Instance.player.Death(_fall);
	}
	public virtual void Death(bool _fall = false) {
		// Inactive or falling enemies are ignored, so repeated hits can't count a boss defeat or
		// remove the enemy twice.
		if(!gameObject.activeSelf || fallRoutine != null) {
			return;
		}

		if(isBoss) {
			Trove.AdjustStat(info.name, (int)Trove.StatType.BOSS, "times_defeated", 1);
		}

		if(!_fall) {
			gameObject.SetActive(false);

			if(deathEffect != null) {
				GameObject effect = Instantiate(deathEffect);
				effect.transform.position = transform.position;
				Destroy(effect, 1.1f);
			}

			CameraManager.AddTrauma(deathTrauma);

			GameManager.RemoveEnemy(this);

		} else {
			fallRoutine = StartCoroutine(Falling());
		}
	}

	IEnumerator Falling() {
		falling = true;

		MeshRenderer[] renderers = gameObject.GetComponentsInChildren<MeshRenderer>();
		var rCount = renderers.Length;
		Color[] colors = new Color[rCount];
		for(int i = 0; i < rCount; i++) {
			// Renderer.material returns a copy for each renderer, so making it transparent affects
			// only this enemy.
			Material newMaterial = renderers[i].material;
			StandardShaderUtils.ChangeRenderMode(newMaterial, StandardShaderUtils.BlendMode.Transparent);
			renderers[i].material = newMaterial;
			colors[i] = newMaterial.color;
		}

		float fallTime = 0.75f;
		float timer = fallTime;

		Vector3 startPosition = transform.position;
		Vector3 finalPosition = startPosition + Vector3.down;

		while(timer > 0) {
			timer -= Time.deltaTime;
			transform.position = Vector3.Lerp(startPosition, finalPosition, (fallTime - timer) / fallTime);
			for(int i = 0; i < rCount; i++) {
				// Min keeps materials that were already more transparent from turning more opaque;
				// e.g. at half time alpha is capped at 0.5.
				colors[i].a = Mathf.Min(colors[i].a, timer / fallTime);
				renderers[i].material.color = colors[i];
			}
			yield return null;
		}

		// Sets alpha to exactly 0, since the last loop step can leave it negative. The copies go with
		// the enemy, as the engine frees none by itself.
		for(int i = 0; i < rCount; i++) {
			colors[i].a = 0;
			renderers[i].material.color = colors[i];
			Destroy(renderers[i].material);
		}

		GameManager.RemoveEnemy(this);
	}

	#region Utilities

	public void CauseTrauma(float _amount) {
		if(gameObject.layer == LayerUtil.Model) {
			return;
		}
		CameraManager.AddTrauma(_amount);
	}

	public void CheckForSpaceUnderneath() {
		RaycastHit hit;
		Vector3 offsetFactors = (Vector3.right + Vector3.forward) * 0.1f;

		for(int i = 0; i < 10; i++) {
			// Steps toward -x and -z by 0.1 units, up to ten times, until a ray finds something
			// within 2 units below; only the first space hit bobs.
			Vector3 pos = transform.position - (offsetFactors * i);
			if(Physics.Raycast(pos, Vector3.down, out hit, 2, GameManager.Instance.SpaceMask)) {
				Space space = hit.collider.GetComponent<Space>();
				if(space != null) {
					space.StartBobbing(20);
				}
				break;
			}
		}
	}

	#endregion

}
