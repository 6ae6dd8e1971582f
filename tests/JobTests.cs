using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each job of the game, through the scenes the example builds.</summary>
public class JobTests
{
    static BoxScript[] Parcels() => Engine.Objects.Select(g => g.GetComponent<BoxScript>()).Where(b => b != null && b.gameObject.activeInHierarchy).ToArray();

    [Fact]
    public void StartGame_ActivatesTheSavedMapAndDrone()
    {
        Play.Scene(1, ("CLevel", 1), ("CDrone", 2));
        Play.Do("wait 0.1");
        Assert.NotNull(GameObject.Find("Winter"));
        Assert.Null(GameObject.Find("City"));
        Assert.Null(GameObject.Find("Swift"));
        Assert.Equal("Winter", Play.Find<PostProcessVolume>("Main Camera").profile.name);
        Assert.Same(GameObject.Find("Magnet").transform, DeliveryManager.GlobalPlayer);
    }

    [Fact]
    public void Fly_RisesMovesTiltsAndDrainsTheBattery()
    {
        Play.Scene(1);
        CopterMovement drone = Play.Find<CopterMovement>("Swift");
        Play.Do("Vertical 1", "wait 1");
        Assert.True(drone.transform.position.y > 1);
        Play.Do("Vertical 0", "Horizontal 1", "wait 0.5");
        Assert.True(drone.transform.position.x > 0.3f);
        Assert.True(drone.rb.rotation < -20);
        Play.Do("wait 1");
        Assert.Equal(97, drone.Battery);
        Assert.Equal("97.0", Play.Find<Text>("Energy").text);
    }

    [Fact]
    public void Jump_GrabsTheParcelUnderTheClawsAndDropsIt()
    {
        Play.Scene(1);
        PropController drone = Play.Find<PropController>("Swift");
        Play.Do("wait 0.1", "Jump", "wait 0.1");
        Assert.Null(drone.CurrentProp);
        BoxScript box = Play.Parcel(0, 0.6f, 0.25f);
        Play.Do("Jump", "wait 0.1", "Jump", "wait 0.1");
        Assert.Same(box.GetComponent<Rigidbody2D>(), drone.CurrentProp);
        Assert.Same(box.Task, DeliveryHandler.Handler.CurrentTask[0]);
        Assert.NotNull(GameObject.Find("Sign"));
        Play.Do("Vertical 1", "wait 1");
        Assert.True(drone.transform.position.y > 1);
        Assert.Equal(drone.transform.position.y - 0.5f, box.transform.position.y, 2);
        Play.Do("Jump", "wait 0.1");
        Assert.Null(drone.CurrentProp);
        Assert.Null(GameObject.Find("Sign"));
    }

    [Fact]
    public void Giver_GivesOneParcelPricedByItsDistanceToAPost()
    {
        Play.Scene(1);
        Play.Do("wait 0.3", "Horizontal 1");
        DeliveryGiver giver = Play.Find<DeliveryGiver>("Giver");
        Transform drone = GameObject.Find("Swift").transform;
        for (int i = 0; i < 100 && Parcels().Length == 0; i++) Engine.Frame();
        BoxScript box = Parcels().Single();
        Assert.True(giver.Disable);
        Assert.Equal(giver.transform.position + new Vector3(0, 0.2f, 0), box.transform.position);
        Assert.Contains(DeliveryHandler.DeliveryPosts, post => post.transform.position == box.Task.Target);
        Assert.Equal(Mathf.RoundToInt(Mathf.Abs(box.Task.Target.x - drone.position.x)) * 2, box.Task.Money);
        Play.Do("Horizontal -1", "wait 1.5", "Horizontal 1", "wait 1.5");
        Assert.Single(Parcels());
    }

    [Fact]
    public void Delivery_PaysTheTaskMoneyAtThePost()
    {
        Play.Scene(1);
        CopterMovement drone = Play.Find<CopterMovement>("Swift");
        DeliveryGiver giver = Play.Find<DeliveryGiver>("Giver");
        Play.Do("wait 0.3");
        Play.Put(drone, 3, 0.3f);
        Play.Do("wait 0.5", "Jump", "wait 0.1");
        BoxScript box = Parcels().Single();
        Assert.NotNull(GameObject.Find("Sign"));
        int money = box.Task.Money;
        Play.Put(drone, box.Task.Target.x, box.Task.Target.y + 0.3f);
        Play.Do("wait 0.1");
        Assert.True(box == null);
        Assert.Equal(money, PlayerEffector.MoneyCount);
        Assert.Equal(money.ToString(), Play.Find<Text>("Money").text);
        Assert.Contains("Delivery: 1", Play.Log.ToString());
        Assert.False(giver.Disable);
        Assert.Null(GameObject.Find("Sign"));
    }

    [Fact]
    public void Parcel_LosesValueWhileCarriedThenBreaks()
    {
        Play.Scene(1);
        PropController drone = Play.Find<PropController>("Swift");
        BoxScript box = Play.Parcel(0, 0.6f, 0.25f);
        box.Task.Money = 3;
        Transform debris = box.transform.GetChild(0);
        PlayerEffector.MoneyCount = 30;
        Play.Do("wait 0.1", "Jump", "wait 1");
        Assert.Equal(2, box.Task.Money);
        Assert.Equal("2", Play.Find<Text>("MoneyTimer").text);
        Play.Do("wait 2");
        Assert.True(box == null);
        Assert.Equal(0, PlayerEffector.MoneyCount);
        Assert.Null(drone.CurrentProp);
        Assert.Null(GameObject.Find("Sign"));
        Assert.Null(debris.parent);
        Assert.Equal(RigidbodyType2D.Dynamic, debris.GetComponent<Rigidbody2D>().bodyType);
    }

    [Fact]
    public void Charger_ChargesToTheMaximumUntilTheDroneLeaves()
    {
        Play.Scene(1);
        CopterMovement drone = Play.Find<CopterMovement>("Swift");
        Play.Do("wait 0.1");
        drone.Battery = 50;
        Play.Put(drone, -3, 0.3f);
        Play.Do("wait 3");
        Assert.Contains("Connect", Play.Log.ToString());
        Assert.True(drone.Charge);
        Assert.InRange(drone.Battery, drone.MaxBattery - 1, drone.MaxBattery + 0.5f);
        Play.Put(drone, 0, 0.3f);
        Play.Do("wait 0.1");
        Assert.Contains("Disconnect", Play.Log.ToString());
        Assert.False(drone.Charge);
        Assert.True(drone.Battery < drone.MaxBattery);
    }
}
