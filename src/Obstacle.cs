/*
 * A weather obstacle that, once enabled, pushes the global player's rigidbody on a repeating timer
 * chosen by type: rain pushes down at random, snow damps horizontal velocity, wind pushes
 * sideways. Pushes are skipped while the copter is inside a building. After 32 seconds End
 * disables the object, and OnDisable cancels every pending invoke, so a later re-enable starts the
 * timers afresh.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    private CopterMovement movement;
    public string type;
    private Rigidbody2D body;

    public int speed;

    void OnEnable()
    {
        body = DeliveryManager.GlobalPlayer.GetComponent<Rigidbody2D>();
        movement = DeliveryManager.GlobalPlayer.GetComponent<CopterMovement>();

        InvokeRepeating("End", 32f, 1);
        
        if (type == "rain")
        {
            // Saved drone indices 1, 3 and 4 get no rain; 3 and 4 also skip snow and wind.
            if (PlayerPrefs.GetInt("CDrone") != 1 && PlayerPrefs.GetInt("CDrone") != 3 && PlayerPrefs.GetInt("CDrone") != 4)
                InvokeRepeating("Rain", 0.5f, 0.5f);
        }

        if (type == "snow" )
        {
            if (PlayerPrefs.GetInt("CDrone") != 3 && PlayerPrefs.GetInt("CDrone") != 4)
                InvokeRepeating("Snow", 0.1f, 0.1f);
        }

        if (type == "wind" )
        {
            if (PlayerPrefs.GetInt("CDrone") != 3 && PlayerPrefs.GetInt("CDrone") != 4)
                InvokeRepeating("Wind", 0.1f, 0.1f);
        }
    }

    void Rain()
    {
        if (Random.value > 0.5f && movement.inbuilding == false)
        {
            body.AddForce(Vector2.down * 100f);

        }
    }

    void Snow()
    {
        if (movement.inbuilding == false)
        {
            body.AddForce(new Vector2(-body.velocity.x * 10, 0));
        }
    }

    void Wind()
    {
        if (movement.inbuilding == false)
        {
            body.AddForce(Vector2.left * transform.localScale.x * speed);
        }
    }

    void End()
    {
        gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        CancelInvoke();
    }


}
