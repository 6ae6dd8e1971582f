/*
 * Settings for one level: its hardness and the deliveries needed to finish it.
 */
using System;
using UnityEngine;
[Serializable]
public class Level
{
    public float Hardness;
    public int MaxDeliveryCount;
}
