/*
 * Runs the stop sequence of a bus route: while the player's collider stays inside a stop's
 * trigger, each physics step is counted, and at 200 the bus is frozen and the stop acts by its own
 * tag. A StartStop boards its waiting group. An InWayStop lets the previous group off and boards
 * the group picked by the static currentStop counter. The FinalStop opens the doors, lets everyone
 * off and runs LevelComplete. Each stop turns off its own collider, turns on the next one and
 * points the StopLocator at it, and every stop in the scene shares the static fields.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Advertisements;

public class BusStop : MonoBehaviour
{
    /// <summary>
    /// Passengers now on the bus, shared by all stops so the next stop knows who gets off; each
    /// stop replaces it with the group it boards.
    /// </summary>
    private static GameObject[] boardedPassengers;
    /// <summary>
    /// Count of physics steps the player has spent in this stop's trigger; nothing here resets it,
    /// so steps from separate visits add up.
    /// </summary>
    private int stepsInTrigger;
    /// <summary>
    /// Which boarding group comes next: the StartStop moves it from 1 to 2, and each InWayStop
    /// boards group currentStop - 1 and then adds 1, so values 2, 3, 4 and 5 pick
    /// InWayStop1Passengers to InWayStop4Passengers.
    /// </summary>
    private static int currentStop = 1;
    // Use this for initialization
    private void Start()
    {
        // Every stop's Start sets it back to 1, because a static keeps its value across scene
        // loads and would otherwise carry over from the previous run.
        currentStop = 1;
    }

    private void OnTriggerStay(Collider col)
    {
        // Only the player's collider counts; any other body in the trigger is ignored.
        if (col.CompareTag("Player"))
        {
            stepsInTrigger++;
            // The bus must stay inside the stop for 200 physics steps before the stop counts as
            // reached, so a quick pass through adds too few steps to set it off.
            if (stepsInTrigger >= 200)
            {
                Debug.Log("BusStop");
                // Turning off this trigger ends the OnTriggerStay calls, so the arrival logic runs
                // once per stop.
                GetComponent<BoxCollider>().enabled = false;
                // Holds the bus in place while passengers move.
                col.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
                // Anchor that boarding passengers are placed beside.
                GameObject passengersPosition = GameObject.FindGameObjectWithTag("PassengersPosition");

                if (gameObject.CompareTag("StartStop"))
                {
                    // Moves to 2 so the first InWayStop boards InWayStop1Passengers.
                    currentStop += 1;
                    boardedPassengers = GameObject.FindGameObjectsWithTag("StartStopPassengers");
                    foreach (GameObject go in boardedPassengers)
                    {
                        go.GetComponent<PassengersDestination>().PassengersWalkTowardsBusDoor();
                        // Random.Range with float arguments gives an x offset between 1 and 4 from
                        // the anchor, which spreads passengers out instead of putting them all on
                        // one point.
                        go.transform.localPosition = new Vector3(passengersPosition.transform.position.x + Random.Range(1f, 4f), passengersPosition.transform.position.y, passengersPosition.transform.position.z);
                    }

                    // Starts the coroutine by name on the Player, passing the size of the group as
                    // its argument.
                    col.gameObject.GetComponent<Player>().StartCoroutine("RidePassengersOnBus", boardedPassengers.Length);
                    // An object named with the next stop's number marks the next InWayStop, and
                    // its collider is looked up on that object or a parent. If no such object
                    // exists, the route goes straight to the FinalStop.
                    if (GameObject.Find("1"))
                    {
                        GameObject.Find("1").GetComponentInParent<BoxCollider>().enabled = true;
                        // ActiveNext on the StopLocator gets the next stop's object to point at.
                        GameObject.FindGameObjectWithTag("StopLocator").GetComponent<LookAtCurrentStop>().StartCoroutine("ActiveNext", GameObject.Find("1"));
                    }
                    else
                    {
                        GameObject.FindGameObjectWithTag("FinalStop").GetComponent<BoxCollider>().enabled = true;
                        GameObject.FindGameObjectWithTag("StopLocator").GetComponent<LookAtCurrentStop>().StartCoroutine("ActiveNext", GameObject.FindGameObjectWithTag("FinalStop"));
                    }
                    Debug.Log(currentStop);
                }
                else if (gameObject.CompareTag("InWayStop"))
                {
                    // Needs boardedPassengers set by an earlier stop. The StartStop always sets it
                    // first, because stop colliders are only enabled in sequence.
                    foreach (GameObject go in boardedPassengers)
                    {
                        // The previous group gets off here before the new group is chosen.
                        go.GetComponent<PassengersDestination>().PassengersWalkAwayFromBusDoor();
                    }
                    boardedPassengers = null;
                    // Example: after the StartStop, currentStop is 2, so the first InWayStop
                    // boards InWayStop1Passengers and enables stop "2"; the counter then becomes 3
                    // for the next InWayStop.
                    if (currentStop == 2)
                    {
                        Debug.Log("cc " + currentStop);
                        boardedPassengers = GameObject.FindGameObjectsWithTag("InWayStop1Passengers");
                        foreach (GameObject go in boardedPassengers)
                        {
                            go.GetComponent<PassengersDestination>().PassengersWalkTowardsBusDoor();
                            go.transform.localPosition = new Vector3(passengersPosition.transform.position.x + Random.Range(1f, 4f), passengersPosition.transform.position.y, passengersPosition.transform.position.z);
                        }

                        col.gameObject.GetComponent<Player>().StartCoroutine("RidePassengersOnBus", boardedPassengers.Length);
                        if (GameObject.Find("2"))
                        {
                            GameObject.Find("2").GetComponentInParent<BoxCollider>().enabled = true;
                            GameObject.FindGameObjectWithTag("StopLocator").GetComponent<LookAtCurrentStop>().StartCoroutine("ActiveNext", GameObject.Find("2"));

                        }
                        else
                        {
                            GameObject.FindGameObjectWithTag("FinalStop").GetComponent<BoxCollider>().enabled = true;
                            GameObject.FindGameObjectWithTag("StopLocator").GetComponent<LookAtCurrentStop>().StartCoroutine("ActiveNext", GameObject.FindGameObjectWithTag("FinalStop"));
                        }
                    }
                    else if (currentStop == 3)
                    {
                        boardedPassengers = GameObject.FindGameObjectsWithTag("InWayStop2Passengers");
                        foreach (GameObject go in boardedPassengers)
                        {
                            go.GetComponent<PassengersDestination>().PassengersWalkTowardsBusDoor();
                            go.transform.localPosition = new Vector3(passengersPosition.transform.position.x + Random.Range(1f, 4f), passengersPosition.transform.position.y, passengersPosition.transform.position.z);
                        }
                        col.gameObject.GetComponent<Player>().StartCoroutine("RidePassengersOnBus", boardedPassengers.Length);
                        if (GameObject.Find("3"))
                        {
                            GameObject.Find("3").GetComponentInParent<BoxCollider>().enabled = true;
                            GameObject.FindGameObjectWithTag("StopLocator").GetComponent<LookAtCurrentStop>().StartCoroutine("ActiveNext", GameObject.Find("3"));

                        }
                        else
                        {
                            GameObject.FindGameObjectWithTag("FinalStop").GetComponent<BoxCollider>().enabled = true;
                            GameObject.FindGameObjectWithTag("StopLocator").GetComponent<LookAtCurrentStop>().StartCoroutine("ActiveNext", GameObject.FindGameObjectWithTag("FinalStop"));
                        }
                    }
                    else if (currentStop == 4)
                    {
                        boardedPassengers = GameObject.FindGameObjectsWithTag("InWayStop3Passengers");
                        foreach (GameObject go in boardedPassengers)
                        {
                            go.GetComponent<PassengersDestination>().PassengersWalkTowardsBusDoor();
                            go.transform.localPosition = new Vector3(passengersPosition.transform.position.x + Random.Range(1f, 4f), passengersPosition.transform.position.y, passengersPosition.transform.position.z);
                        }
                        col.gameObject.GetComponent<Player>().StartCoroutine("RidePassengersOnBus", boardedPassengers.Length);
                        if (GameObject.Find("4"))
                        {
                            GameObject.Find("4").GetComponentInParent<BoxCollider>().enabled = true;
                            GameObject.FindGameObjectWithTag("StopLocator").GetComponent<LookAtCurrentStop>().StartCoroutine("ActiveNext", GameObject.Find("4"));

                        }
                        else
                        {
                            GameObject.FindGameObjectWithTag("FinalStop").GetComponent<BoxCollider>().enabled = true;
                            GameObject.FindGameObjectWithTag("StopLocator").GetComponent<LookAtCurrentStop>().StartCoroutine("ActiveNext", GameObject.FindGameObjectWithTag("FinalStop"));
                        }
                    }
                    else if (currentStop == 5)
                    {
                        // Group 4 is the last in-way group, so the FinalStop is enabled directly
                        // and no stop named "5" is looked for.
                        boardedPassengers = GameObject.FindGameObjectsWithTag("InWayStop4Passengers");
                        foreach (GameObject go in boardedPassengers)
                        {
                            go.GetComponent<PassengersDestination>().PassengersWalkTowardsBusDoor();
                            go.transform.localPosition = new Vector3(passengersPosition.transform.position.x + Random.Range(1f, 4f), passengersPosition.transform.position.y, passengersPosition.transform.position.z);
                        }
                        col.gameObject.GetComponent<Player>().StartCoroutine("RidePassengersOnBus", boardedPassengers.Length);
                        GameObject.FindGameObjectWithTag("FinalStop").GetComponent<BoxCollider>().enabled = true;
                        GameObject.FindGameObjectWithTag("StopLocator").GetComponent<LookAtCurrentStop>().StartCoroutine("ActiveNext", GameObject.FindGameObjectWithTag("FinalStop"));
                    }
                    // Incremented after boarding, so the next InWayStop picks the following group.
                    // Outside 2 to 5, boardedPassengers stays null and nobody boards.
                    currentStop += 1;
                }
                else if (gameObject.CompareTag("FinalStop"))
                {
                    Debug.Log("PLay");
                    // Plays the AudioSource on the Player object when the final stop is reached.
                    GameObject.FindGameObjectWithTag("Player").GetComponent<AudioSource>().Play();
                    GameObject.Find("BusDoorAnimation").GetComponent<Animator>().SetBool("DoorClose", false);
                    GameObject.Find("BusDoorAnimation").GetComponent<Animator>().SetBool("DoorOpen", true);
                    // The locator is deactivated because there is no further stop to point at.
                    GameObject.FindGameObjectWithTag("StopLocator").SetActive(false);
                    GameObject.FindGameObjectWithTag("Player").GetComponent<Player>().StartCoroutine("activestopcameraforfinalstop");
                    // Lets off the group boarded at the last InWayStop, or the StartStop group if
                    // no InWayStop came in between.
                    foreach (GameObject go in boardedPassengers)
                    {
                        go.GetComponent<PassengersDestination>().PassengersWalkAwayFromBusDoor();
                    }

                    // Runs on this stop, whose collider is already off, so it starts only once.
                    StartCoroutine("LevelComplete");
                }
            }
        }
    }
    /// <summary>
    /// Ends the level in timed steps. It stops the PlayUI timer at once, keeps the doors open for 2
    /// seconds, closes them, waits 2 more seconds, then calls PlayUI.LevelComplete, 4 seconds after
    /// arrival.
    /// </summary>
    private System.Collections.IEnumerator LevelComplete()
    {
        GameObject playUI = GameObject.FindGameObjectWithTag("PlayUI");
        // StopCoroutine with a string only stops a coroutine that was started under that same name
        // on this component.
        playUI.GetComponent<PlayUI>().StopCoroutine("Timer");
        yield return new WaitForSeconds(2.0f);
        GameObject.Find("BusDoorAnimation").GetComponent<Animator>().SetBool("DoorOpen", false);
        GameObject.Find("BusDoorAnimation").GetComponent<Animator>().SetBool("DoorClose", true);
        yield return new WaitForSeconds(2.0f);
        playUI.GetComponent<PlayUI>().LevelComplete();
    }
}
