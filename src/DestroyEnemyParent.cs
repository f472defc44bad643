/*
 * Forwards Death to the parent's Enemy as a death without a fall.
 */
using UnityEngine;

public class DestroyEnemyParent : MonoBehaviour {

	public void Death() {
		Enemy parentEnemy = transform.parent.GetComponent<Enemy>();
		if(parentEnemy != null) {
			parentEnemy.Death(false);
		}
	}

}
