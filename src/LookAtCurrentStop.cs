using UnityEngine;
using System.Collections;
public class LookAtCurrentStop : MonoBehaviour {
	bool hasTarget = false;
	GameObject BusStopToLookAt ;
	void Start () {
		StartCoroutine("FindStartStop");
	}

	IEnumerator FindStartStop(){
		yield return new WaitForSeconds(3f);
		BusStopToLookAt = GameObject.FindGameObjectWithTag("StartStop");
		hasTarget = true;
	}

	void Update () {
		// False until FindStartStop's lookup, so LookAt never runs before a target is set.
		if (hasTarget) {
			transform.LookAt (BusStopToLookAt.transform);
		}
	}

	/// <summary>
	/// Swaps the target immediately; the coroutine ends without waiting.
	/// </summary>
	public IEnumerator ActiveNext (GameObject NextStop){
		BusStopToLookAt = NextStop;
		yield break;
	}
}
