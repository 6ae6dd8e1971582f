/*
 * One delivery: carrying player, box, giver, reward and destination point, serialized by Unity.
 */
using System;
using UnityEngine;

[Serializable]
public class DeliveryTask
{
    public Transform Player;
    public BoxScript TaskDelivery; //Objectif
    public DeliveryGiver From; //Taking From
    public int Money;
    public Vector3 Target; //Destination
}
