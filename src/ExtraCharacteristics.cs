/*
 * Bonus values added on top of a drone's base stats; saved upgrades accumulate into them.
 */
using System;
using UnityEngine;

[Serializable]
public class ExtraCharacteristics
{
    public float ExtraHealth;
    public float ExtraBattery;
    public float ExtraMoney;
    public float ExtraTime;
    public float FastLoad;
    public float SpeedXExtra;
    public float SpeedYExtra;
}
