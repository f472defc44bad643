/*
 * A stationary enemy that takes a random valid space of its row and flags it as occupied. It fires
 * two projectiles sideways to its facing when FireProjectiles is called, and touching the player
 * kills them.
 */
using UnityEngine;

public class BursterTier1 : Enemy {
    public Projectile projectile;
    private Space space;

    public override void Setup (Row _row, EnemyInfo _info) {
        info = _info;
        
        space = _row.GetSpace(_row.GetRandomValidSpaceIndex());
        space.hasEnemy = true;
        transform.position = space.transform.position + Vector3.up * 0.7f;
    }

    public void FireProjectiles () {
        for (int i = 0; i < 2; i++) {
            GameObject fire = Instantiate(projectile.gameObject, null);
            // Yaw plus 90 and plus 270 degrees give its right and left.
            Vector3 dir = Quaternion.Euler(0, transform.rotation.eulerAngles.y + 180 * i + 90, 0) * Vector3.forward;
            fire.transform.position = transform.position + 0.7f * dir;
            Projectile proj = fire.GetComponent<Projectile>();
            proj.Setup(dir, info);
        }
    }

    private void OnTriggerEnter (Collider _col) {
        if (_col.gameObject.tag == "Player") {
            KillPlayer(false);
        }
    }
}
