using UnityEngine;

public class EnemyMeleeScript : MonoBehaviour
{
	// the enemy dies when its weakspot is struck
	public void CollisionDetected(WeakspotScript weakspot)
	{
		// Its weakspot, a child object, goes with it.
		Destroy(gameObject);
	}
}
