using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on a region's last row, pooled by SpaceManager, and pays the region's coins the first time
/// the ball crosses it. GameManager puts it back in the pool at game over.
/// </summary>
public class RegionBarrier : MonoBehaviour {
    private static readonly Vector3 BOX_SIZE = new Vector3(0.9f, 2f, 0.9f);

    private int value;
    private bool passed;

    /// <summary>
    /// Boxes ignore rotation and a row runs diagonally, so one box over the row would also cover
    /// tiles of the rows beside it: the barrier holds one trigger box per tile instead, added as a
    /// wider row needs them and kept while pooled.
    /// </summary>
    private List<BoxCollider> boxes = new List<BoxCollider>();

    public void Setup(Row _row, int _value) {
        value = _value;
        passed = false;
        transform.position = _row.transform.position;

        while (boxes.Count < _row.width) {
            BoxCollider _box = gameObject.AddComponent<BoxCollider>();
            _box.size = BOX_SIZE;
            _box.isTrigger = true;
            boxes.Add(_box);
        }

        for (int i = 0; i < boxes.Count; i++) {
            boxes[i].center = _row.GetSpaceOffset(i);
            boxes[i].enabled = i < _row.width;
        }
    }

    /// <summary>
    /// Enemies carry rigidbodies too, so they reach here as well; only the player's first entry pays.
    /// </summary>
    void OnTriggerEnter(Collider _col) {
        if (passed || !_col.CompareTag("Player")) return;
        passed = true;
        GameManager.RegionPassed(value);
    }
}
