/*
 * Trigger volume that kills the player on contact, crediting the owning enemy if there is one, and
 * can also destroy enemies or remove spaces it touches.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Hazard : MonoBehaviour {

	public bool destroyEnemies = false;
	public bool destroySpaces = false;

	void OnTriggerEnter(Collider _col) {
		if(_col.tag == "Player") {
			Enemy enemy = GetComponentInParent<Enemy>();
			if(enemy != null) {
				enemy.KillPlayer();
			} else {
				GameManager.Instance.player.Death();
			}
		} else if(_col.tag == "Enemy" && destroyEnemies) {
			Enemy enemy = _col.gameObject.GetComponent<Enemy>();
			if(enemy != null && destroyEnemies) {
				enemy.Death();
			} else if(enemy == null) {
				// A collider without an Enemy of its own only damages an Enemy up its parent
				// chain, and only if that enemy is a boss.
				enemy = _col.gameObject.GetComponentInParent<Enemy>();
				if(enemy != null && enemy.isBoss) {
					enemy.Damage();
				}
				return;
			}
		} else if(_col.gameObject.layer == LayerUtil.Space && destroySpaces) {
			CameraManager.AddTrauma(0.05f);
			Space space = _col.gameObject.GetComponent<Space>();
			space.RemoveSpace(true);
		}
	}

}
