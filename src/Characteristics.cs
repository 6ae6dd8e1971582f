/*
 * Holds a drone's stat values as a serializable group. TakeAllValue copies every public property,
 * then every public field, from another instance onto this one by reflection.
 */
using System;
using System.Reflection;

[Serializable]
public class Characteristics
{
    public float Battery;
    public float Health;
    public float Speed;
    public float PackageSafety;
    public float Durability;
    public float BearingCapacity;
    public float SpeedOfCharge;

    public void TakeAllValue(Characteristics source)
    {
        var type = typeof(Characteristics);
        foreach (PropertyInfo pr in type.GetProperties())
        {
            type.GetProperty(pr.Name).SetValue(this, pr.GetValue(source, null), null);
        }
        foreach (FieldInfo fr in type.GetFields())
        {
            type.GetField(fr.Name).SetValue(this, fr.GetValue(source));
        }
    }
}
