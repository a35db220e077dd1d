// Stand-in for the third-party XaitMove movement component: moves its object toward a target, accelerating up to MaxSpeed and braking to stop on it.
using UnityEngine;

public class XaitMoveComponent : MonoBehaviour
{
	public float MaxSpeed = 2.0f;
	private float maxAcceleration = 10.0f;
	private float maxDeceleration = 3.0f;
	private float speed;
	private bool hasTarget;
	private Vector3 target;

	public static XaitMoveComponent FindInParentRecursively(Transform start)
	{
		for (Transform current = start; current != null; current = current.parent)
		{
			XaitMoveComponent found = current.GetComponent<XaitMoveComponent>();
			if (found != null)
				return found;
		}
		return null;
	}

	public void setNewTarget(Vector3 newTarget)
	{
		target = newTarget;
		hasTarget = true;
	}

	public void stopEntity()
	{
		hasTarget = false;
		speed = 0f;
	}

	public void setMaxAcceleration(float acceleration)
	{
		maxAcceleration = acceleration;
	}

	public void setMaxDeceleration(float deceleration)
	{
		maxDeceleration = deceleration;
	}

	void Update()
	{
		if (!hasTarget)
			return;
		Vector3 offset = target - transform.position;
		float distance = offset.magnitude;
		float brakingSpeed = Mathf.Sqrt(2f * maxDeceleration * distance);
		speed = Mathf.Min(Mathf.Min(speed + maxAcceleration * Time.deltaTime, MaxSpeed), brakingSpeed);
		float step = speed * Time.deltaTime;
		if (step >= distance)
		{
			transform.position = target;
			stopEntity();
			return;
		}
		transform.position = transform.position + offset * (step / distance);
	}
}
