/*
 * Deals melee damage to a target transform when it lies within a sphere in front of this object,
 * at most once per 0.3 seconds, and tells the target who hit it through SendMessage.
 */
using System;

[System.Serializable]
public class StrikeAttack
	: UnityEngine.MonoBehaviour
{
	public UnityEngine.Transform target;

	public UnityEngine.Vector3 punchPosition;

	public float punchRadius;

	public int damage;

	private float lastPunchTime;

	public StrikeAttack()
	{
		// Offset in local space, 0.4 along local x and 0.7 along local z, so the punch point moves
		// and turns with the object.
		this.punchPosition = new UnityEngine.Vector3(0.4f, 0f, 0.7f);
		this.punchRadius = 1.1f;
		this.damage = 1;
		this.lastPunchTime = 0f;
	}

	public System.Collections.IEnumerator SetTarget(UnityEngine.Transform Target)
	{
		this.target = Target;
		while (this.target)
		{
			yield return this.StartCoroutine("SetAttacking");
		}
	}

	public void SetAttacking()
	{
		if (this.target == null)
		{
			return;
		}
		UnityEngine.Vector3 punchPoint = this.transform.TransformPoint(this.punchPosition);
		// With lastPunchTime at 2.0, a hit is only possible once Time.time passes 2.3.
		if (UnityEngine.Time.time > this.lastPunchTime + 0.3f)
		{
			if ((punchPoint - this.target.position).magnitude < this.punchRadius)
			{
				this.animation.CrossFade("ShootStraight");
				// DontRequireReceiver means a target without these methods is skipped without an
				// error.
				this.target.SendMessage("ApplyDamage", this.damage, UnityEngine.SendMessageOptions.DontRequireReceiver);
				this.target.SendMessage("SetGettingAttackedBy", this.transform, UnityEngine.SendMessageOptions.DontRequireReceiver);
				this.lastPunchTime = UnityEngine.Time.time;
			}
		}
	}

	public void OnDrawGizmosSelected()
	{
		UnityEngine.Gizmos.color = UnityEngine.Color.black;
		// Shows in the editor the same sphere that SetAttacking tests the target's position
		// against.
		UnityEngine.Gizmos.DrawWireSphere(this.transform.TransformPoint(this.punchPosition), this.punchRadius);
	}
}
