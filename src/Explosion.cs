using UnityEngine;

public class Explosion : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collision)
    {

        if (collision.gameObject.GetComponent<Rigidbody2D>() != null)
        {
            // Force of 500 points from the body toward the explosion centre.
            collision.gameObject.GetComponent<Rigidbody2D>().AddForce((transform.position - collision.transform.position).normalized * 500f);
        }
    }
}
