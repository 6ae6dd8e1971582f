/*
 * Routes Unity's 2D trigger-enter message to the subclass's EnterEvent.
 */
using UnityEngine;

public abstract class TriggerObject : MonoBehaviour
{
    protected abstract void EnterEvent(Collider2D other);

    private void OnTriggerEnter2D(Collider2D other) => EnterEvent(other);
}
