using UnityEngine;
using System.Collections;
public class LookAtCurrentStop : MonoBehaviour {
	bool temp = false;
	GameObject BusStopToLookAt ;
	void Start () {
		StartCoroutine("abc");
	}

	IEnumerator abc(){
		yield return new WaitForSeconds(3f);
		BusStopToLookAt = GameObject.FindGameObjectWithTag("StartStop");
		temp = true;
	}

	void Update () {
		// False until abc's first lookup, so LookAt never runs before a target is set.
		if (temp) {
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
