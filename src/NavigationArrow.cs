/*
 * Each frame, turns the arrow toward the target set by UpdateTarget: it levels the arrow's up axis
 * to world up, yaws at most 80 degrees per second toward the target's horizontal direction, then
 * tilts it 10 degrees about its local X axis.
 */
using UnityEngine;


public class NavigationArrow : MonoBehaviour {

	private Transform currentTarget;

	public void UpdateTarget(Transform newTarget) {
		currentTarget = newTarget;
	}

	private void Update() {
		if (currentTarget != null) {
			
			Quaternion look = Quaternion.FromToRotation(transform.up, Vector3.up);
			transform.rotation = look * transform.rotation;

			var v = Vector3.ProjectOnPlane(currentTarget.transform.position - transform.position, Vector3.up);
			v.Normalize();
			Quaternion toTarget = Quaternion.FromToRotation(transform.forward, v) * transform.rotation;

			transform.rotation = Quaternion.RotateTowards(transform.rotation, toTarget, Time.deltaTime * 80);
			transform.rotation *= Quaternion.AngleAxis(-10, Vector3.right);

		}
	}


}
