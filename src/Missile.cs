using UnityEngine;

/// <summary>
/// A pooled missile: flies from where it was placed, turning toward its target; a hit takes health
/// off the target. Hit or not, it puffs, frees itself and is no longer pending.
/// </summary>
public class Missile : MonoBehaviour {
	
	public const float SPEED = 10f;
	public const float TURN = 0.2f;
	public const float HIT_DISTANCE = 0.6f;
	public const float DAMAGE = 5f;
	public const int LIFETIME = 150;
	
	Game_Missile target;
	int flyingFor;
	
	public void launch(Game_Missile inTarget) {
		target = inTarget;
		flyingFor = 0;
	}
	
	void FixedUpdate() {
		flyingFor++;
		if (target != null && !target.bombed) {
			Vector3 toTarget = target.transform.position - transform.position;
			if (toTarget.magnitude < HIT_DISTANCE) {
				target.health = target.health - DAMAGE;
				if (TargetLocator.numTargsExploded() == TargetLocator.numTargs()) {
					Game_Missile.preShowEnd();
				}
				finish();
				return;
			}
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(toTarget), TURN);
		}
		transform.position = transform.position + transform.forward * SPEED * Time.fixedDeltaTime;
		if (flyingFor > LIFETIME) {
			finish();
		}
	}
	
	void finish() {
		Puff.makeSphere(transform.position, transform.eulerAngles);
		Game_Missile.numPendingMissiles--;
		gameObject.SetActive(false);
	}
}
