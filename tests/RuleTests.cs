/*
 * Tests the game's rules through Play's harness: each fact loads a scene with chosen saved values,
 * runs wait and input commands, sets public fields directly, then checks health, texts,
 * PlayerPrefs, parenting and velocities. Sweep and Built walk the street so buildings spawn, then
 * collect the active ones, and Flight measures a drone's velocity with one weather obstacle
 * switched on or off. Play.Scene resets the shared Engine and Console writers, so these facts
 * depend on the assembly-wide setting that turns off parallel test runs.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class Rules
{
    /// <summary>Takes the player and the camera down the street, the destroyer off, so every slot builds.</summary>
    internal static void Sweep()
    {
        // The camera keeps the same offset from the player as Play.Put uses, 2 up and 10 back,
        // over 41 stops from x 0 to 600 with 0.2 s at each.
        Transform camera = GameObject.Find("Main Camera").transform;
        GameObject.Find("Destroyer").SetActive(false);
        for (int x = 0; x <= 600; x += 15)
        {
            DeliveryManager.GlobalPlayer.position = new Vector3(x, 0.3f, 0);
            camera.position = new Vector3(x, 2.3f, -10);
            Play.Do("wait 0.2");
        }
    }

    /// <summary>
    /// Keeps only objects that have a Building and are active in the hierarchy, so disabled
    /// buildings are not counted.
    /// </summary>
    internal static Building[] Built() => Engine.Objects.Select(g => g.GetComponent<Building>()).Where(b => b != null && b.gameObject.activeInHierarchy).ToArray();

    /// <summary>
    /// A building is counted as a charger when the first child of its fourth child is named
    /// "Charger(Clone)". GetChild throws if a building has fewer children.
    /// </summary>
    static int Chargers(Building[] built) => built.Count(b => b.transform.GetChild(3).GetChild(0).name == "Charger(Clone)");

    [Fact]
    public void Crash_CostsFloorOfSquaredSpeedOverFifteen_NeverAgainstBoxes_AndCrushesAtZero()
    {
        Play.Scene(1);
        CopterMovement drone = Play.Find<CopterMovement>("Swift");
        Play.Do("wait 0.1");
        BoxScript box = Play.Parcel(0, -18, 5);
        Play.Put(drone, -20, 5);
        // The side hit at speed 8 lands on the parcel two units ahead, and health stays at 10.
        drone.rb.velocity = new Vector2(8, 0);
        Play.Do("wait 0.4");
        Assert.True(box != null);
        Assert.Equal(10, drone.Health);
        Play.Put(drone, -20, 0.26f);
        // Falling at 8 onto the ground costs 4, so health goes from 10 to 6. This matches
        // floor(8*8/15) = 4.
        drone.rb.velocity = new Vector2(0, -8);
        Play.Do("wait 0.1");
        Assert.Equal(6, drone.Health);
        Assert.Equal("6", Play.Find<Text>("Health").text);
        Play.Put(drone, -20, 3);
        // At 20, floor(400/15) = 26 is more than the 6 left, so health ends at 0 and the drone
        // drops under gravity with control off.
        drone.rb.velocity = new Vector2(0, -20);
        Play.Do("wait 0.3");
        Assert.Equal(0, drone.Health);
        Assert.Equal("CRUSHED\nYOUR SCORE: \n$0", Play.Find<Text>("DeathText").text);
        Assert.Equal(1, drone.rb.gravityScale);
        Assert.False(drone.canmove);
    }

    [Fact]
    public void EmptyBattery_EndsTheRound()
    {
        Play.Scene(1);
        Play.Do("wait 0.1");
        CopterMovement drone = Object.Instantiate(Play.Find<CopterMovement>("Swift"));
        // The clone replaces GlobalPlayer, and its battery running out ends the round with the
        // low-battery text.
        DeliveryManager.GlobalPlayer = drone.transform;
        Play.Do("wait 0.1");
        drone.Battery = 0.5f;
        Play.Do("wait 1");
        Assert.StartsWith("The Battery is low\nYOUR SCORE: \n$", Play.Find<Text>("DeathText").text);
    }

    [Fact]
    public void AutoTakeDrone_TakesOnTouch_AndMultiTakeStowsInPickupOrder()
    {
        Play.Scene(1, ("CDrone", 2), ("DroneBuyData2", 1));
        BoxScript box = Play.Parcel(0, 0.6f, 0.25f);
        Play.Do("wait 0.1");
        Assert.Same(box.GetComponent<Rigidbody2D>(), Play.Find<PropController>("Magnet").CurrentProp);
        Play.Scene(1, ("CDrone", 3), ("DroneBuyData3", 1));
        MultiPropsController drone = Play.Find<MultiPropsController>("Stacker");
        Rigidbody2D first = Play.Parcel(0, 0.6f, 0.25f).GetComponent<Rigidbody2D>();
        // Lifts the Stacker for a second so the second parcel can be placed 0.3 left of a point
        // half a unit below it.
        Play.Do("wait 0.1", "Vertical 1", "wait 1");
        Vector3 claws = drone.transform.position + Vector3.down / 2;
        Rigidbody2D second = Play.Parcel(0, claws.x - 0.3f, claws.y).GetComponent<Rigidbody2D>();
        Play.Do("wait 0.1");
        // The newest pickup is carried live, while the earlier one is frozen and parented to the
        // drone.
        Assert.Same(second, drone.CurrentProp);
        Assert.True(second.simulated);
        Assert.False(first.simulated);
        Assert.Same(drone.transform, first.transform.parent);
        // Jump releases the current parcel, and the stowed one comes back live and unparented,
        // last in, first out.
        Play.Do("Jump", "wait 0.1");
        Assert.Same(first, drone.CurrentProp);
        Assert.True(first.simulated);
        Assert.Null(first.transform.parent);
    }

    [Fact]
    public void LevelRules_FifthDeliverySavesMoney_RLevelFromLevelFive_SetIdPicksABlock()
    {
        Play.Scene(1, ("Money", 5), ("Level-City", 3), ("Level-Night", 4));
        Play.Do("wait 0.1");
        PlayerEffector.MoneyCount = 30;
        // Reaching 5 deliveries adds the round's 30 to the saved 5 and clears the round counter.
        // At 8 deliveries the City level goes from 3 to 4.
        GlobalLevel.DeliveredPackegesCount = 5;
        Assert.Equal(35, PlayerPrefs.GetInt("Money"));
        Assert.Equal("35", Play.Find<Text>("GlobalMoney").text);
        Assert.Equal(0, PlayerEffector.MoneyCount);
        Assert.Equal(3, PlayerPrefs.GetInt("Level-City"));
        GlobalLevel.DeliveredPackegesCount = 8;
        Assert.Equal(4, PlayerPrefs.GetInt("Level-City"));
        Assert.False(PlayerPrefs.HasKey("RLevel"));
        // SetId(1) switches counting to Level-Night. RLevel is written only once that level
        // reaches 5, and it is 2 here.
        GlobalLevel.SetId(1);
        GlobalLevel.DeliveredPackegesCount = 9;
        Assert.Equal("4", Play.Find<Text>("CurrentLevel").text);
        Assert.Equal(5, PlayerPrefs.GetInt("Level-Night"));
        Assert.Equal(2, PlayerPrefs.GetInt("RLevel"));
    }

    [Fact]
    public void Parcel_BreaksOnAFastHit_AndABoomPushesBodiesAway()
    {
        Play.Scene(1);
        CopterMovement drone = Play.Find<CopterMovement>("Swift");
        Play.Do("wait 0.1");
        // The dropped parcel falls from y 5 and breaks on landing. The boom parcel sits just left
        // of the drone.
        BoxScript dropped = Play.Parcel(0, -20, 5), boom = Play.Parcel(1, -1.5f, 0.25f);
        boom.Task.Money = 1;
        Play.Do("wait 0.5");
        // Unity's overloaded == reports destroyed objects as null, which a plain null check would
        // miss.
        Assert.True(boom == null);
        Assert.NotNull(GameObject.Find("Explosion"));
        Assert.True(drone.transform.position.x > 1);
        Play.Do("wait 1");
        Assert.True(dropped == null);
    }

    [Fact]
    public void ElectricZoneAndParcel_HoldTheBatteryAndGlitchWhileTheDroneIsIn()
    {
        Play.Scene(1);
        CopterMovement drone = Play.Find<CopterMovement>("Swift");
        GlitchEffect glitch = Play.Find<GlitchEffect>("Main Camera");
        // Each pass starts at half battery, once at x -5.5 and once on the electric parcel at -20.
        // After 0.1 s the battery is near full and the glitch is on, and moving to x -14 turns the
        // glitch off.
        Play.Do("wait 1.1");
        Play.Parcel(2, -20, 0.25f);
        foreach (float x in new[] { -5.5f, -20 })
        {
            drone.Battery = 50;
            Play.Put(drone, x, 0.3f);
            Play.Do("wait 0.1");
            Assert.InRange(drone.Battery, 99, 100);
            Assert.Equal(1, glitch.intensity);
            Play.Put(drone, -14, 0.3f);
            Play.Do("wait 0.1");
            Assert.Equal(0, glitch.intensity);
        }
    }

    static Vector2 Flight(int drone, string weather, float x, float y)
    {
        Play.Scene(1, ("CDrone", drone), ("DroneBuyData" + drone, 1));
        Play.Do("wait 0.1");
        Rigidbody2D body = DeliveryManager.GlobalPlayer.GetComponent<Rigidbody2D>();
        Play.Put(body, x, y);
        body.velocity = new Vector2(3, 0);
        // Turns on the first obstacle of that type. First throws if the weather object has none of
        // that type.
        if (weather != null) Play.Find<ObstacleSystemDebug>("Weather").Obstacles.First(o => o.type == weather).gameObject.SetActive(true);
        Play.Do("wait 2");
        return body.velocity;
    }

    [Fact]
    public void Weather_PushesOutsideBuildings_ExceptTheImmuneDrones()
    {
        // Each weather run is compared with a calm run from the same start. At (5, 3) wind changes
        // nothing. Drones 1, 3 and 4 each ignore one weather, but snow still slows drone 1.
        Vector2 calm = Flight(0, null, -20, 20);
        Assert.True(Flight(0, "rain", -20, 20).y < calm.y);
        Assert.True(Flight(0, "snow", -20, 20).x < calm.x);
        Assert.True(Flight(0, "wind", -20, 20).x < calm.x);
        Assert.Equal(Flight(0, null, 5, 3), Flight(0, "wind", 5, 3));
        Assert.Equal(Flight(1, null, -20, 20), Flight(1, "rain", -20, 20));
        Assert.True(Flight(1, "snow", -20, 20).x < Flight(1, null, -20, 20).x);
        Assert.Equal(Flight(3, null, -20, 20), Flight(3, "wind", -20, 20));
        Assert.Equal(Flight(4, null, -20, 20), Flight(4, "snow", -20, 20));
    }

    [Fact]
    public void RecordGrowsTheBuildingAndPropPools_HardnessMakesPropsLikelierThanChargers()
    {
        Play.Scene(1, ("Record", 1000));
        Play.Do("wait 0.1");
        // With a high record and hardness 0.7 there must be a building whose name has '6' or
        // higher at index 8, and a prop beyond the first five templates, and chargers must be
        // fewer than half. The default record at hardness 0 gives the opposite.
        GlobalLevel.HardnessLevel = 0.7f;
        Sweep();
        Building[] rich = Built();
        string[] firstFive = Play.Find<BuildTemplates>("BuildTemplates").StreetProps.Take(5).Select(p => p.name + "(Clone)").ToArray();
        Assert.Contains(rich, b => b.name[8] >= '6');
        Assert.Contains(rich, b => b.transform.GetChild(5).childCount > 0 && !firstFive.Contains(b.transform.GetChild(5).GetChild(0).name));
        Assert.True(Chargers(rich) < rich.Length / 2);
        Play.Scene(1);
        Play.Do("wait 0.1");
        GlobalLevel.HardnessLevel = 0;
        Sweep();
        Building[] poor = Built();
        Assert.DoesNotContain(poor, b => b.name[8] >= '6');
        Assert.True(Chargers(poor) > poor.Length / 2);
    }

    [Fact]
    public void Coop_TimeOutGoesToTheRicherPlayer()
    {
        Play.Scene(2);
        Play.Do("wait 0.1");
        Play.Find<PlayerEffector>("P1Effector").money = 40;
        // Batteries are refilled before each of 8 waits of 45.2 s, 361.6 s in all, so only the
        // timer can end the match. Both screens then show player 1's $40.
        for (int i = 0; i < 8; i++)
        {
            Play.Find<CopterMovement>("Swift").Battery = Play.Find<CopterMovement>("Raincoat").Battery = 100;
            Play.Do("wait 45.2");
        }
        Assert.Equal("Player 1 wins:\n$40", Play.Find<Text>("P1DeathText").text);
        Assert.Equal("Player 1 wins:\n$40", Play.Find<Text>("P2DeathText").text);
    }

    [Fact]
    public void Tutorial_GoesAtOnceBeyondFortyUnits()
    {
        Play.Scene(1);
        Play.Do("wait 0.1");
        // Within 0.1 s of being moved to x 41, the tutorial object is gone.
        Play.Find<Transform>("Tutorial").position = new Vector3(41, 0, 0);
        Play.Do("wait 0.1");
        Assert.Null(GameObject.Find("Tutorial"));
    }

    [Fact]
    public void Steam_IgnoresCallbacksForAnotherGame()
    {
        Play.Scene(0);
        Play.Do("wait 0.1");
        SteamStatsAndAchievements.s_DeliveredPacks = 3;
        SteamStatsAndAchievements.s_DeserdMapUnlocked = 1;
        Play.Do("wait 0.1");
        SteamStatsAndAchievements.s_DeliveredPacks = 7;
        SteamStatsAndAchievements.s_DeserdMapUnlocked = 0;
        // The stats callback for game id 1 is ignored, and the changed values 7 and 0 stay. After
        // a real request, the values set before the first wait, 3 and 1, come back.
        SteamUserStats.results.Enqueue(new UserStatsReceived_t { m_nGameID = 1, m_eResult = EResult.k_EResultOK });
        Play.Do("wait 0.1");
        Assert.Equal(7, SteamStatsAndAchievements.s_DeliveredPacks);
        SteamUserStats.RequestCurrentStats();
        Play.Do("wait 0.1");
        Assert.Equal(3, SteamStatsAndAchievements.s_DeliveredPacks);
        Assert.Equal(1, SteamStatsAndAchievements.s_DeserdMapUnlocked);
    }
}
