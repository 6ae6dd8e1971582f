/*
 * With up set, each rigidbody inside the trigger is pushed upward by force every physics step;
 * otherwise an object named hydrant leaving the trigger switches hydro on.
 */
using UnityEngine;

public class Hydrant : MonoBehaviour
{
    public GameObject hydro;
    public int force = 100;
    public bool up = false;


    void OnTriggerExit2D(Collider2D collision)
    {
        if (up == false && collision.gameObject.name == "hydrant")
        {
            hydro.SetActive(true);
        }

    }

    void OnTriggerStay2D(Collider2D collision)
    {
        Rigidbody2D body = collision.GetComponent<Rigidbody2D>();
        if (up == true && body)
        {
            body.AddForce(new Vector2(0, force));
        }
    }
}
