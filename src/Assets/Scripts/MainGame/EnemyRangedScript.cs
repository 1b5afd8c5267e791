using UnityEngine;

public class EnemyRangedScript : MonoBehaviour
{
	// the enemy dies when its weakspot is struck
	public void CollisionDetected(WeakspotScript weakspot)
	{
		// Destroying the enemy object also removes its weakspot child, so it cannot be hit again.
		Destroy(gameObject);
	}
}
