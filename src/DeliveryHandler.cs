/*
 * Abstract base for the delivery logic. Subclasses decide how parcels are issued, picked up,
 * dropped and tied to players, and static members let any script reach the active handler.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class DeliveryHandler : MonoBehaviour
{
    public DeliveryTask[] CurrentTask;
    public abstract void DropDeliveryInstance(Transform player);
    public abstract void DeliveryGet(BoxScript delivery, Transform player);
    public abstract DeliveryTask GetDeliveryTask();
    public abstract void SetPlayer(DeliveryTask task, Transform player);
    public BoxScript[] Deliveries;

    /// <summary>
    /// Only subclasses can assign Handler. SetDelivery and other callers go through it, so it has
    /// to be set before they run.
    /// </summary>
    public static DeliveryHandler Handler { get; protected set; }
    public static List<DeliveryPost> DeliveryPosts = new List<DeliveryPost>();
    public static void SetDelivery(BoxScript delivery, Transform player)
    {
        Handler.DeliveryGet(delivery, player);
    }
}
