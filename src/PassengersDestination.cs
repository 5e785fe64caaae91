using UnityEngine;

public class PassengersDestination : MonoBehaviour
{
    /// <summary>
    /// Passengers aboard the bus, in all. Player keeps the door open until its boarders count here.
    /// </summary>
    public static int Aboard;
    public float Speed = 2f;
    Vector3 target;
    bool walking;
    bool boarding;

    /// <summary>
    /// Walks to the bus door from wherever BusStop places it after this call; there it is aboard
    /// and hidden.
    /// </summary>
    public void PassengersWalkTowardsBusDoor()
    {
        target = GameObject.Find("BusDoorAnimation").transform.position;
        walking = true;
        boarding = true;
    }

    /// <summary>
    /// Shows again at the bus door and walks 6 units away from the bus.
    /// </summary>
    public void PassengersWalkAwayFromBusDoor()
    {
        gameObject.SetActive(true);
        transform.position = GameObject.Find("BusDoorAnimation").transform.position;
        target = transform.position + new Vector3(6f, 0f, 0f);
        walking = true;
        boarding = false;
        Aboard--;
    }

    void Update()
    {
        if (walking)
        {
            transform.position = Vector3.MoveTowards(transform.position, target, Speed * Time.deltaTime);
            if (Vector3.Distance(transform.position, target) < 0.01f)
            {
                walking = false;
                if (boarding)
                {
                    Aboard++;
                    gameObject.SetActive(false);
                }
            }
        }
    }
}
