/*
 * Keeps each post in DeliveryHandler.DeliveryPosts while it exists, so targets can be picked at
 * random.
 */
using UnityEngine;

public class DeliveryPost : MonoBehaviour
{
    private void Start()
    {
        DeliveryHandler.DeliveryPosts.Add(this);
    }

    private void OnDestroy()
    {
        DeliveryHandler.DeliveryPosts.Remove(this);
    }
}
