using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads one of the example's scenes on a fresh stand-in, with its own PlayerPrefs file holding the
/// given saved values, and plays typed commands on it; what the scripts log is kept in Log.
/// </summary>
static class Play
{
    public static StringWriter Log, Errors;

    public static void Scene(int scene, params (string key, int value)[] saved)
    {
        Engine.Reset(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"));
        Console.SetOut(Log = new StringWriter());
        Console.SetError(Errors = new StringWriter());
        UnityEngine.Random.InitState(3);
        foreach (var (key, value) in saved) PlayerPrefs.SetInt(key, value);
        Program.Load(scene);
    }

    /// <summary>Runs the commands, then checks that no script threw.</summary>
    public static void Do(params string[] commands)
    {
        foreach (string command in commands) Program.Command(command);
        Assert.True(Errors.ToString() == "", Errors.ToString());
    }

    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>Moves the object there; the main camera comes along with the player.</summary>
    public static void Put(Component c, float x, float y)
    {
        c.transform.position = new Vector3(x, y, 0);
        if (c.transform == DeliveryManager.GlobalPlayer) Camera.main.transform.position = new Vector3(x, y + 2, -10);
    }

    /// <summary>A parcel of DeliveryManager's kind (0 plain, 1 boom, 2 electric) worth 100, from the first giver to x 100.</summary>
    public static BoxScript Parcel(int kind, float x, float y)
    {
        BoxScript box = UnityEngine.Object.Instantiate(DeliveryHandler.Handler.Deliveries[kind], new Vector3(x, y, 0), Quaternion.identity);
        box.Task.Money = 100;
        box.Task.TaskDelivery = box;
        box.Task.From = Find<DeliveryGiver>("Giver");
        box.Task.Target = new Vector3(100, 0, 0);
        return box;
    }
}
