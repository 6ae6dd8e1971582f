using UnityEngine;
using Random = UnityEngine.Random;

public class DeliveryGiver : MonoBehaviour
{
    public bool Disable;
    [SerializeField] private Vector3 spawnPoint;

    /// <summary>
    /// Each giver hands out one parcel only, on the first player contact.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (!Disable && col.tag == "Player")
        {
            Disable = true;
            ShowDelivery(col.transform);
        }
    }

    private void ShowDelivery(Transform player)
    {
        // The parcel spawns at an offset from the giver and is linked to a fresh task both ways,
        // priced for the player who came for it.
        var instance = Instantiate(DeliveryManager.RandomDeliveryPrefab, transform.position + spawnPoint, Quaternion.identity);
        instance.Task = DeliveryHandler.Handler.GetDeliveryTask();
        DeliveryHandler.Handler.SetPlayer(instance.Task, player);
        instance.Task.TaskDelivery = instance;
        instance.Task.From = this;
    }
}
