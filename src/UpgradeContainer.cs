/*
 * Keeps a count for each of six standard upgrades, per drone. Counts are read from and written to
 * PlayerPrefs under "Upgrade" + drone name + tag. Load builds the six entries and overwrites each
 * count from the saved key, which gives 0 when nothing is saved. Save writes every count back.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UpgradeContainer
{
    public int GetUpgradeCount(Upgrade upgrade)
    {
        // Keys are Upgrade instances compared by reference, so only entries from this container,
        // for example from GetUpgradeByTag, are found. Any other instance throws.
        return UpgradeCount[upgrade];
    }

    public Upgrade GetUpgradeByTag(string tag)
    {
        // Single throws when no entry, or more than one, has the tag.
        return UpgradeCount.Keys.Single(item => item.Tag == tag);
    }

    /// <summary>
    /// Adds the saved counts themselves, not Value times count, for five tags; EnginePlus is not
    /// read here. A drone named X with 3 saved SpeedX gets SpeedXExtra += 3. Each call adds again,
    /// so it should be applied once per drone.
    /// </summary>
    public void SetUpgradeStats(CopterMovement copter)
    {
        copter.ExtraCharacteristics.SpeedXExtra += PlayerPrefs.GetInt("Upgrade" + copter.name + "SpeedX");
        copter.ExtraCharacteristics.SpeedYExtra += PlayerPrefs.GetInt("Upgrade" + copter.name + "SpeedY");
        copter.ExtraCharacteristics.ExtraHealth += PlayerPrefs.GetInt("Upgrade" + copter.name + "HealtyPlus");
        copter.ExtraCharacteristics.ExtraBattery += PlayerPrefs.GetInt("Upgrade" + copter.name + "BatteryPlus");
        copter.ExtraCharacteristics.ExtraTime += PlayerPrefs.GetInt("Upgrade" + copter.name + "Shtraf");
    }

    public static UpgradeContainer Load(CopterMovement copter)
    {
        var upgrades = new UpgradeContainer();
        upgrades.UpgradeCount = StandartUpgradeCount();
        var keys = upgrades.UpgradeCount.Keys.ToArray();
        for (int i = 0; i < keys.Length; i++)
        {
            // Loaded counts come from the same key format that Save and SetUpgradeStats use.
            upgrades.UpgradeCount[keys[i]] = PlayerPrefs.GetInt("Upgrade" + copter.name + keys[i].Tag);
        }
        return upgrades;
    }

    public static void Save(CopterMovement copter)
    {
        foreach (var item in copter.Upgrades.UpgradeCount)
        {
            PlayerPrefs.SetInt("Upgrade" + copter.name + item.Key.Tag, copter.Upgrades.UpgradeCount[item.Key]);
        }
    }

    /// <summary>
    /// Each call creates new Upgrade objects, so entries from separate calls are distinct keys.
    /// </summary>
    public static Dictionary<Upgrade, int> StandartUpgradeCount()
    {
        var upgradeCount = new Dictionary<Upgrade, int>();

        Upgrade SpeedXUP = new Upgrade() { Tag = "SpeedX", Value = 15 };
        Upgrade SpeedYUP = new Upgrade() { Tag = "SpeedY", Value = 15 };
        Upgrade EnginePlusUP = new Upgrade() { Tag = "EnginePlus", Value = 15 };
        Upgrade HealtyPlusUP = new Upgrade() { Tag = "HealtyPlus", Value = 20 };
        Upgrade BatteryPlusUP = new Upgrade() { Tag = "BatteryPlus", Value = 20 };
        Upgrade ShtrafUP = new Upgrade() { Tag = "Shtraf",  Value = 10 };

        upgradeCount.Add(SpeedXUP, 0);
        upgradeCount.Add(SpeedYUP, 0);
        upgradeCount.Add(EnginePlusUP, 0);
        upgradeCount.Add(HealtyPlusUP, 0);
        upgradeCount.Add(BatteryPlusUP, 0);
        upgradeCount.Add(ShtrafUP, 0);

        return upgradeCount;
    }

    Dictionary<Upgrade, int> UpgradeCount = new Dictionary<Upgrade, int>();

}
