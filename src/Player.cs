using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour
{
    /// <summary>
    /// The final stop's camera, off until the bus arrives there.
    /// </summary>
    public GameObject StopCamera;

    /// <summary>
    /// Started by name by BusStop after it froze the bus: keeps the door open until count more
    /// passengers are aboard, closes it, then frees the bus.
    /// </summary>
    IEnumerator RidePassengersOnBus(int count)
    {
        Animator door = GameObject.Find("BusDoorAnimation").GetComponent<Animator>();
        door.SetBool("DoorClose", false);
        door.SetBool("DoorOpen", true);
        int aboard = PassengersDestination.Aboard + count;
        while (PassengersDestination.Aboard < aboard)
        {
            yield return null;
        }
        door.SetBool("DoorOpen", false);
        door.SetBool("DoorClose", true);
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
    }

    IEnumerator activestopcameraforfinalstop()
    {
        StopCamera.SetActive(true);
        yield break;
    }
}
