using UnityEngine;
using System.Collections;

/// <summary>
/// Touch control: a touch that begins on an unlocked ship starts it; then a finger on the right or
/// left half of the screen thrusts that ship right or left.
/// </summary>
[System.Serializable]
public class inputHandler : MonoBehaviour
{
	private satelite_stripped ship;
	private int thrustOffCount = 0;

	public virtual void  Update ()
	{
		float thrust = 0;
		for (int i = 0; i < Input.touchCount; i++) {
			Touch touch = Input.GetTouch(i);
			if (ship == null && touch.phase == TouchPhase.Began) {
				RaycastHit hit;
				if (Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(touch.position.x, touch.position.y, 0)), out hit)) {
					var touched = hit.collider.GetComponent(typeof(satelite_stripped)) as satelite_stripped;
					if (touched != null && touched.unlocked) {
						ship = touched;
						ship.InitGame();
						continue;
					}
				}
			}
			thrust = touch.position.x > 0.5f*Screen.width ? 1 : -1;
		}
		if (ship != null) {
			ship.thrusting = thrustOffCount > 0 ? 0 : thrust;
		}
	}

	// Holds thrust at 0 for turnOffTime seconds.
	public virtual IEnumerator  TurnOffThrust (float turnOffTime )
	{
		thrustOffCount++;
		yield return new WaitForSeconds(turnOffTime);
		thrustOffCount--;
	}
}
