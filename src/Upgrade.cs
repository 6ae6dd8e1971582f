/*
 * One upgrade entry: a Tag naming it, a numeric Value and menu Text.
 */
using System;
using UnityEngine;

[Serializable]
public class Upgrade
{
    [Header("Main Setting")]
    [Tooltip(" SpeedX \n SpeedY \n EnginePlus - Extra SpeedX and SpeedY \n HealtyPlus \n BatteryPlus \n Shtraf")]
    public string Tag;
    public float Value;
    [Header("Menu")]
    [TextArea]
    public string Text;
}
