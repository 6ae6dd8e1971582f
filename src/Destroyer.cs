using UnityEngine;
/// <summary>
/// Destroys every object whose collider leaves this trigger, except those tagged Build.
/// </summary>
public class Destroyer : MonoBehaviour
{
    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag != "Build")
            Destroy(collision.gameObject);
    }
}
