using UnityEngine;

public class WeakspotScript : MonoBehaviour
{
	// run enemy callback when weakspot collider is triggered
	// use a try catch block since generics only care up to once caller
	// of course this is ugly, but it works
	private void OnTriggerEnter2D(Collider2D collision)
	{
		// The weakspot must be a direct child of an object carrying one of the enemy scripts.
		if (collision.gameObject.tag == "Player Sword" || collision.gameObject.tag == "Player Bullet")
		{
			try
			{
				// A missing EnemyMeleeScript makes this throw, which sends the hit to
				// EnemyRangedScript instead.
				transform.parent.GetComponent<EnemyMeleeScript>().CollisionDetected(this);
			}
			catch (System.NullReferenceException)
			{
				transform.parent.GetComponent<EnemyRangedScript>().CollisionDetected(this);
			}
		}
	}
}
