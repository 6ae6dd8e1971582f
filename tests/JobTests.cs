/*
 * Drives the game through its scenes the way a player would. Each xUnit fact loads a scene with
 * Play.Scene, sometimes with key and value pairs that later assertions read back as saved
 * PlayerPrefs values. It then sends input axes, buttons and clicks as text commands through
 * Play.Do, where "wait" advances game time, or steps single frames with Engine.Frame. Finally it
 * checks object presence, positions, UI texts, saved values, the log and the in-memory Steam
 * stats. Every fact begins with its own Play.Scene call before touching the static game state it
 * reads, such as PlayerEffector.MoneyCount or GlobalLevel.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Steamworks;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each job of the game, through the scenes the example builds.</summary>
public class JobTests
{
    /// <summary>
    /// Active parcels only: a BoxScript on an inactive object is left out, so counts reflect
    /// parcels actually in play.
    /// </summary>
    internal static BoxScript[] Parcels() => Engine.Objects.Select(g => g.GetComponent<BoxScript>()).Where(b => b != null && b.gameObject.activeInHierarchy).ToArray();

    [Fact]
    public void StartGame_ActivatesTheSavedMapAndDrone()
    {
        // With CLevel 1 and CDrone 2 saved and drone 2 marked bought, the start must show the
        // Winter map and a drone other than the default Swift.
        Play.Scene(1, ("CLevel", 1), ("CDrone", 2), ("DroneBuyData2", 1));
        Play.Do("wait 0.1", "show");
        // The pattern fixes only the leading digit and allows any two decimals for each camera
        // coordinate, so small differences in the camera's easing still match.
        Assert.Matches(@"Main Camera \(0\.\d\d, 2\.\d\d\) Winter glitch 0\.00", Play.Log.ToString());
        Assert.NotNull(GameObject.Find("Winter"));
        Assert.Null(GameObject.Find("City"));
        Assert.Null(GameObject.Find("Swift"));
        Assert.Equal("Winter", Play.Find<PostProcessVolume>("Main Camera").profile.name);
        // Assert.Same demands the very Transform of the Magnet object, not merely an equal
        // position.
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
        // Flying right must tilt the body clockwise, below -20 degrees, within half a second.
        Assert.True(drone.rb.rotation < -20);
        Play.Do("wait 1");
        // After 2.5 seconds of flight in all, the float battery must read exactly 97, and the
        // Energy text shows it with one decimal.
        Assert.Equal(97, drone.Battery);
        Assert.Equal("97.0", Play.Find<Text>("Energy").text);
    }

    [Fact]
    public void Jump_GrabsTheParcelUnderTheClawsAndDropsIt()
    {
        Play.Scene(1);
        PropController drone = Play.Find<PropController>("Swift");
        // A jump with nothing under the claws must leave the drone empty-handed.
        Play.Do("wait 0.1", "Jump", "wait 0.1");
        Assert.Null(drone.CurrentProp);
        BoxScript box = Play.Parcel(0, 0.6f, 0.25f);
        Play.Do("Jump", "wait 0.1", "Jump", "wait 0.1");
        Assert.Same(box.GetComponent<Rigidbody2D>(), drone.CurrentProp);
        Assert.Same(box.Task, DeliveryHandler.Handler.CurrentTask[0]);
        Assert.NotNull(GameObject.Find("Sign"));
        Play.Do("Vertical 1", "wait 1");
        Assert.True(drone.transform.position.y > 1);
        // The carried parcel hangs 0.5 below the drone, checked to two decimals.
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
        // Horizontal 1 stays held while frames are stepped one by one, at most 100, until the
        // giver's parcel appears; the loop then stops on that same frame, so the drone's position
        // still matches the one the price was taken from.
        for (int i = 0; i < 100 && Parcels().Length == 0; i++) Engine.Frame();
        BoxScript box = Parcels().Single();
        Assert.True(giver.Disable);
        // The parcel spawns exactly 0.2 above the giver.
        Assert.Equal(giver.transform.position + new Vector3(0, 0.2f, 0), box.transform.position);
        Assert.Contains(DeliveryHandler.DeliveryPosts, post => post.transform.position == box.Task.Target);
        // Price is twice the rounded horizontal distance from drone to target post; for example, a
        // post 7.4 units away gives 7 times 2, so 14.
        Assert.Equal(Mathf.RoundToInt(Mathf.Abs(box.Task.Target.x - drone.position.x)) * 2, box.Task.Money);
        // Three seconds of flying back and forth past the disabled giver must not produce a second
        // parcel.
        Play.Do("Horizontal -1", "wait 1.5", "Horizontal 1", "wait 1.5");
        Assert.Single(Parcels());
        DeliveryGiver roof = Engine.Objects.Select(g => g.GetComponent<DeliveryGiver>()).Single(g => g != null && g != giver && g.gameObject.activeInHierarchy);
        // A different active giver still gives its own parcel, so the count becomes two.
        Play.Put(drone, roof.transform.position.x, roof.transform.position.y);
        Play.Do("wait 0.1");
        Assert.Equal(2, Parcels().Length);
    }

    [Fact]
    public void Delivery_PaysTheTaskMoneyAtThePost()
    {
        Play.Scene(1);
        CopterMovement drone = Play.Find<CopterMovement>("Swift");
        DeliveryGiver giver = Play.Find<DeliveryGiver>("Giver");
        Play.Do("wait 0.3");
        // The drone is placed at x 3 and given half a second there, then Jump takes the single
        // parcel available.
        Play.Put(drone, 3, 0.3f);
        Play.Do("wait 0.5", "Jump", "wait 0.1");
        BoxScript box = Parcels().Single();
        Assert.NotNull(GameObject.Find("Sign"));
        int money = box.Task.Money;
        // Arriving 0.3 above the target post is enough for delivery within one 0.1 second wait.
        Play.Put(drone, box.Task.Target.x, box.Task.Target.y + 0.3f);
        Play.Do("wait 0.1");
        // Compared with == rather than Assert.Null, because the parcel's variable still holds its
        // reference after delivery removes it.
        Assert.True(box == null);
        Assert.Equal(money, PlayerEffector.MoneyCount);
        Assert.Equal(money.ToString(), Play.Find<Text>("Money").text);
        // Delivering pays the task money into the counter and its text, logs the delivery,
        // re-enables the giver and removes the Sign.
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
        // The value is set to 3 and the player given 30 so the decay and the loss on breaking can
        // be traced. One second of carrying leaves 2, and two seconds more break the parcel,
        // leaving the player's money at 0.
        box.Task.Money = 3;
        // The parcel's first child is taken before it breaks. On breaking it must be detached and
        // turned into a dynamic body.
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
        // The battery is halved to 50 before the drone is placed at x -3, so three seconds there
        // must bring it back near the maximum.
        drone.Battery = 50;
        Play.Put(drone, -3, 0.3f);
        Play.Do("wait 3");
        Assert.Contains("Connect", Play.Log.ToString());
        Assert.True(drone.Charge);
        // The range allows the battery to sit up to 1 below or 0.5 above the maximum.
        Assert.InRange(drone.Battery, drone.MaxBattery - 1, drone.MaxBattery + 0.5f);
        Play.Put(drone, 0, 0.3f);
        Play.Do("wait 0.1");
        Assert.Contains("Disconnect", Play.Log.ToString());
        Assert.False(drone.Charge);
        // Leaving the charger at x 0 logs Disconnect, clears Charge and lets the battery drain
        // within 0.1 seconds.
        Assert.True(drone.Battery < drone.MaxBattery);
    }

    [Fact]
    public void Deliveries_AdvanceTheLevelAndReturnToTheMenu()
    {
        Play.Scene(1, ("Money", 10));
        Play.Do("wait 0.1");
        // Four more deliveries fill the bar to 0.8, so one level takes five deliveries: 4 / 5 =
        // 0.8.
        for (int i = 1; i < 5; i++) GlobalLevel.DeliveredPackegesCount++;
        Assert.Equal(0.8f, GameObject.Find("Bar").transform.localScale.x, 3);
        Assert.Equal("0", Play.Find<Text>("CurrentLevel").text);
        Assert.Equal("1", Play.Find<Text>("NextLevel").text);
        PlayerEffector.MoneyCount = 40;
        // The fifth delivery raises the saved Level-City to 1 and adds the 40 earned to the 10
        // saved, storing 50.
        GlobalLevel.DeliveredPackegesCount++;
        Assert.Equal(1, PlayerPrefs.GetInt("Level-City"));
        Assert.Equal(50, PlayerPrefs.GetInt("Money"));
        Assert.NotNull(GameObject.Find("NewLevel"));
        // The level stays loaded at 1.9 seconds, and by 2.1 seconds the Menu object exists.
        Play.Do("wait 1.9");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Play.Do("wait 0.2");
        Assert.NotNull(GameObject.Find("Menu"));
    }

    [Fact]
    public void Hud_ShowsSavedMoneyGlitchesAndCountsDown()
    {
        Play.Scene(1, ("Money", 250));
        CopterMovement drone = Play.Find<CopterMovement>("Swift");
        GlitchEffect glitch = Play.Find<GlitchEffect>("Main Camera");
        Play.Do("wait 0.1");
        Assert.Equal("250", Play.Find<Text>("GlobalMoney").text);
        drone.Battery = 6;
        Play.Do("wait 1");
        // The glitch is 1 minus the battery over 15, taken with the battery as it is after the
        // wait. A battery of 6 would give 1 - 0.4 = 0.6.
        Assert.Equal(1 - drone.Battery / 15, glitch.intensity, 3);
        Play.Do("click Effector Ouch");
        // Clicking Ouch on the Effector sets the intensity to exactly 0.5.
        Assert.Equal(0.5f, glitch.intensity);
        Play.Scene(2);
        Play.Do("wait 3.1");
        // In the coop scene the timer counts down in whole seconds and shows 357 after 3.1
        // seconds.
        Assert.Equal("357", Play.Find<Text>("P1Timer").text);
    }

    [Fact]
    public void Town_BuildsAheadWithPostboxesAndDropsWhatIsBehind()
    {
        Play.Scene(1);
        // The first Sky tile, the Build object and the first giver are captured before the drone
        // moves, so their later state shows what the town removed.
        GameObject sky = Engine.Objects.First(g => g.name == "Sky" && g.transform.position.x == 0), inside = GameObject.Find("Build"), giver = GameObject.Find("Giver");
        Play.Do("wait 0.2");
        for (int x = 0; x < 25; x++)
        {
            // The drone is stepped one unit per frame from x 0 to 24, so the town sees every
            // position on the way.
            Play.Put(Play.Find<Transform>("Swift"), x, 0.3f);
            Engine.Frame();
        }
        Play.Do("wait 0.2");
        // The building at x 19, ahead of the start, must carry a DeliveryPost in its first post
        // spot and a DeliveryGiver as child 7.
        Building built = Engine.Objects.Select(g => g.GetComponent<Building>()).Single(b => b != null && b.transform.position.x == 19);
        Assert.NotNull(built.PostSpots[0].GetChild(0).GetComponent<DeliveryPost>());
        Assert.NotNull(built.transform.GetChild(7).GetComponent<DeliveryGiver>());
        Assert.True(sky == null);
        Assert.True(giver == null);
        // Sky and the first giver are gone from behind the drone, while the Build object stays.
        Assert.True(inside != null);
        Play.Scene(2);
        Play.Put(Play.Find<Transform>("Swift"), 80, 0.3f);
        Play.Do("wait 0.5");
        Transform town = Play.Find<Transform>("Town");
        // Dropped at x 80 in the coop scene, the town must have built at least one child beyond
        // that x within half a second.
        Assert.Contains(Enumerable.Range(0, town.childCount), i => town.GetChild(i).position.x > 80);
    }

    [Fact]
    public void Props_FillTheSpotsFromTheRecordLimitedPools()
    {
        Play.Scene(1);
        Rules.Sweep();
        Building[] built = Rules.Built();
        Assert.True(built.Length > 20);
        // Instantiate names copies with a (Clone) suffix, so the pool's names are compared with
        // that suffix added.
        string[] firstFive = Play.Find<BuildTemplates>("BuildTemplates").StreetProps.Take(5).Select(p => p.name + "(Clone)").ToArray();
        BuildingManager manager = BuildingManager.BM;
        foreach (Building b in built)
        {
            // Child 3's first child is the street object and child 5 holds the props. The last
            // child is the tile, whose Random_Tiles must already be gone, leaving a sprite from
            // one of the Build entries' lists.
            Transform street = b.transform.GetChild(3).GetChild(0), props = b.transform.GetChild(5);
            Assert.Contains(street.name, manager.StreetObj.Append(manager.Charger).Select(p => p.name + "(Clone)"));
            // Street objects other than the charger may be mirrored, so only the magnitude of the
            // x scale must be 1.
            if (street.name != "Charger(Clone)") Assert.Equal(1, Math.Abs(street.localScale.x));
            if (props.childCount > 0) Assert.Contains(props.GetChild(0).name, firstFive);
            Transform tile = b.transform.GetChild(b.transform.childCount - 1);
            Assert.Null(tile.GetComponent<Random_Tiles>());
            Assert.Contains(tile.GetComponent<SpriteRenderer>().sprite, manager.Build.SelectMany(i => i.standart.Concat(i.sprite)));
        }
    }

    [Fact]
    public void Weather_RunsForThirtyTwoSecondsWithChanceHardness_AndHydrantsLift()
    {
        Play.Scene(1);
        // At hardness 1 the one active weather must be among the first three obstacles.
        GlobalLevel.HardnessLevel = 1;
        Play.Do("wait 0.1");
        Obstacle[] weathers = Play.Find<ObstacleSystemDebug>("Weather").Obstacles;
        Obstacle on = weathers.Single(w => w.gameObject.activeSelf);
        Assert.Contains(on, weathers.Take(3));
        // A parcel placed at y -9 must rise above y 1 in half a second.
        BoxScript box = Play.Parcel(0, -9, 0.25f);
        Play.Do("wait 0.5");
        Assert.True(box.transform.position.y > 1);
        // After 32 more seconds the chosen weather must be switched off.
        Play.Do("wait 32");
        Assert.False(on.gameObject.activeSelf);
    }

    [Fact]
    public void Camera_EasesAfterTheDroneAndKeepsItsHeightAboveTen()
    {
        Play.Scene(1);
        Transform camera = GameObject.Find("Main Camera").transform, drone = GameObject.Find("Swift").transform;
        Play.Do("wait 0.1");
        // The drone is moved straight to x 10. After 0.1 seconds the camera must lie between 1 and
        // 9, easing rather than jumping.
        drone.position = new Vector3(10, 0.3f, 0);
        Play.Do("wait 0.1");
        Assert.InRange(camera.position.x, 1, 9);
        Play.Do("wait 5");
        // Precision 0 rounds both sides, so any x that rounds to 10 passes after five seconds.
        Assert.Equal(10, camera.position.x, 0);
        Assert.InRange(camera.position.y, 2.2f, 2.3f);
        drone.position = new Vector3(10, 15, 0);
        Play.Do("wait 0.1");
        // A drone at y 15 must not pull the camera's height out of 2.2 to 2.3.
        Assert.InRange(camera.position.y, 2.2f, 2.3f);
        camera.GetComponent<CameraFollow>().ylock = true;
        Play.Do("wait 0.1");
        Assert.Equal(0, camera.position.y);
        Play.Scene(2);
        Transform camera2 = GameObject.Find("Camera2").transform;
        Play.Do("wait 0.1");
        // The second camera sits 2 above and 10 in front of the Raincoat drone.
        Assert.Equal(GameObject.Find("Raincoat").transform.position + new Vector3(0, 2, -10), camera2.position);
        camera2.GetComponent<CamerFolowStandart>().Folow = null;
        float x = camera2.position.x;
        Play.Do("wait 1");
        // With no target to follow, the camera drifts right by 0.5 in one second.
        Assert.Equal(x + 0.5f, camera2.position.x, 3);
    }

    [Fact]
    public void Pause_AndTheSceneButtons()
    {
        Play.Scene(1);
        Play.Do("wait 0.1", "Cancel", "wait 0.1");
        // Pausing sets the time scale to 0.001, not 0, and shows the Pause object.
        Assert.Equal(0.001f, Time.timeScale);
        Assert.NotNull(GameObject.Find("Pause"));
        Play.Do("click LevelManager Resume", "click LevelManager Pixel PixelToggle", "click LevelManager Unlock");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(GameObject.Find("Pause"));
        Assert.True(PlayerPrefs.HasKey("pixel") && PlayerPrefs.GetInt("pixel") == 0);
        // Unlock stores a Record of 1001, and PixelToggle leaves the pixel key saved as 0.
        Assert.Equal(1001, PlayerPrefs.GetInt("Record"));
        Play.Do("click LevelManager Restart");
        Assert.NotNull(GameObject.Find("Loader"));
        Play.Do("wait 0.1");
        Assert.Null(GameObject.Find("Loader"));
        Play.Find<CopterMovement>("Swift").Health = 0;
        // With health at 0, Cancel must not pause, so the time scale stays 1.
        Play.Do("Cancel", "wait 0.1");
        Assert.Equal(1, Time.timeScale);
        Play.Do("click LevelManager MainMenu", "wait 0.1");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Play.Do("click Play NextLevel", "wait 0.1");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        // Program.Command and one Engine.Frame are used instead of Play.Do, so the failed load of
        // scene 5 can be seen: Swift is still present and the error is written to Play.Errors.
        Program.Command("click LevelManager LoadLevel 5");
        Engine.Frame();
        Assert.NotNull(GameObject.Find("Swift"));
        Assert.Contains("Scene 5 couldn't be loaded", Play.Errors.ToString());
        // The error text is cleared so it does not remain in Play.Errors for the later commands.
        Play.Errors.GetStringBuilder().Clear();
        Play.Do("click LevelManager LoadLevel 0", "wait 0.1", "click Play Quit");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void Shop_BrowsesWrapsAndBuysWithSavedMoney()
    {
        Play.Scene(0, ("Money", 450));
        // Going back from the first drone wraps to drone 4, the last. Drones run from 0 to 4,
        // since two steps forward from 4 later give 1.
        Play.Do("wait 0.1", "click Menu NextCopter -1", "wait 1");
        Assert.Equal(4, PlayerPrefs.GetInt("CDrone"));
        Assert.Equal("$400", Play.Find<Text>("Cost").text);
        Assert.Equal("BlazeIcon", Play.Find<Image>("DroneImage").sprite.name);
        Assert.InRange(GameObject.Find("BatteryBar").transform.localScale.x, 130 / 150f - 0.01f, 130 / 150f + 0.01f);
        Assert.NotNull(GameObject.Find("Lock"));
        // NextLevel with a locked drone must leave the menu scene loaded. Buying then takes 400
        // from the 450 saved, saving and showing 50.
        Play.Do("click Play NextLevel", "wait 0.1", "click Menu BuyDrone");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(50, PlayerPrefs.GetInt("Money"));
        Assert.Equal("50", Play.Find<Text>("Money").text);
        Assert.Equal(1, PlayerPrefs.GetInt("DroneBuyData4"));
        Assert.Null(GameObject.Find("Lock"));
        Assert.True(Play.Find<Button>("Play").interactable);
        // Drone 1 costs more than the 50 left, so buying it changes nothing and the Lock stays.
        Play.Do("click Menu NextCopter 1", "click Menu NextCopter 1", "click Menu BuyDrone");
        Assert.Equal(1, PlayerPrefs.GetInt("CDrone"));
        Assert.Equal(50, PlayerPrefs.GetInt("Money"));
        Assert.NotNull(GameObject.Find("Lock"));
        Play.Do("click Play MainMenu", "wait 0.1", "click Menu NextCopter -1");
        // One step back from drone 1 reaches drone 0, which shows no Lock without being bought.
        Assert.Null(GameObject.Find("Lock"));
    }

    [Fact]
    public void LocalizedTexts_ShowTheirKeysValues()
    {
        Play.Scene(0);
        Play.Do("wait 0.1");
        Assert.Equal("Parcel drones", Play.Find<Text>("Title").text);
        Assert.Equal("Drone shop", Play.Find<TextMesh>("ShopTitle").text);
        // A key with no entry comes back unchanged as its own text.
        Assert.Equal("NoSuchKey", LocalizationManager.instance.GetLocalizetedValue("NoSuchKey"));
    }

    [Fact]
    public void Tutorial_FollowsMovingAndCharging()
    {
        Play.Scene(1);
        TextMesh text = Play.Find<TextMesh>("Tutorial");
        Play.Do("wait 0.1");
        Assert.Equal("Hold the arrow keys to fly", text.text);
        // After the first vertical input the tutorial moves on, shows the on-screen Controls and
        // hides the Arrows.
        Play.Do("Vertical 1", "wait 0.1", "Vertical 0");
        Assert.Equal("Or fly with the on-screen controls", text.text);
        Assert.NotNull(GameObject.Find("Controls"));
        Assert.Null(GameObject.Find("Arrows"));
        Play.Do("wait 5");
        Assert.Equal("Fly to a charger to charge your battery", text.text);
        // Reaching the charger at x -3 moves the tutorial on to grabbing, with the SpaceHint
        // shown. Twenty seconds later the Tutorial object is gone.
        Play.Put(Play.Find<Transform>("Swift"), -3, 0.3f);
        Play.Do("wait 0.1");
        Assert.Equal("Press Space over a parcel to grab it", text.text);
        Assert.NotNull(GameObject.Find("SpaceHint"));
        Play.Do("wait 20");
        Assert.Null(GameObject.Find("Tutorial"));
    }

    [Fact]
    public void Coop_EachPlayerDeliversTheirOwnParcel_AndTheOtherWinsOnADeath()
    {
        Play.Scene(2);
        CopterMovement drone1 = Play.Find<CopterMovement>("Swift"), drone2 = Play.Find<CopterMovement>("Raincoat");
        // Horizontal2 and Jump2 drive the second drone, Raincoat, independently of the first.
        Play.Do("wait 0.3", "Horizontal 1", "Horizontal2 1", "wait 0.5", "Horizontal 0", "Horizontal2 0");
        Assert.True(drone2.transform.position.x > 1.2f);
        Play.Put(drone2, 5, 0.3f);
        Play.Do("wait 0.5", "Jump2", "wait 0.1");
        DeliveryTask task = Play.Find<DeliveryHandlerCoop>("DeliveryHandlerCoop").CurrentTask2;
        Assert.Same(Parcels().Single().Task, task);
        Assert.NotNull(GameObject.Find("Sign2"));
        // Only the second player's Sign2 appears for the second player's task.
        Assert.Null(GameObject.Find("Sign1"));
        int money = task.Money;
        Play.Put(drone2, task.Target.x, task.Target.y + 0.3f);
        Play.Do("wait 0.1");
        Assert.Equal(money.ToString(), Play.Find<Text>("P2Money").text);
        Assert.Equal("0", Play.Find<Text>("P1Money").text);
        drone1.Health = 0;
        // When player 1 dies, their death text names player 2 as winner with player 2's money.
        Assert.Equal("Player 2 wins:\n$" + money, Play.Find<Text>("P1DeathText").text);
    }

    [Fact]
    public void Upgrades_LoadOntoTheDroneAndSaveBack()
    {
        Play.Scene(1, ("UpgradeSwiftBatteryPlus", 20), ("UpgradeSwiftHealtyPlus", 5));
        CopterMovement drone = Play.Find<CopterMovement>("Swift");
        Play.Do("wait 0.1");
        // The saved counts, 20 BatteryPlus and 5 HealtyPlus, must show on the drone as a maximum
        // battery of 120 and health of 15.
        Assert.Equal(120, drone.MaxBattery);
        Assert.Equal(15, drone.Health);
        Assert.Equal(20, drone.Upgrades.GetUpgradeCount(drone.Upgrades.GetUpgradeByTag("BatteryPlus")));
        // Asking for a tag the drone has no upgrade for throws InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => drone.Upgrades.GetUpgradeByTag("Turbo"));
        UpgradeContainer.Save(drone);
        Assert.Equal(0, PlayerPrefs.GetInt("UpgradeSwiftSpeedX"));
        // Saving writes every upgrade key, including SpeedX, which was never saved before, stored
        // as 0.
        Assert.True(PlayerPrefs.HasKey("UpgradeSwiftSpeedX"));
    }

    [Fact]
    public void Steam_UnlocksTheBoughtDroneAchievementOnceAndStoresTheCounters()
    {
        Play.Scene(0, ("Money", 100));
        // Buying drone 1 with 100 saved, then going to a level and back, must unlock the
        // achievement and count one unlocked drone.
        Play.Do("wait 0.1", "click Menu NextCopter 1", "click Menu BuyDrone", "wait 1", "click Play NextLevel", "wait 0.1", "click LevelManager MainMenu", "wait 0.1");
        Assert.True(SteamUserStats.GetAchievement("ACH_UNLOCK_ONE_DRONE", out bool unlocked) && unlocked);
        SteamUserStats.GetStat("UnlockedDrone", out int drones);
        Assert.Equal(1, drones);
        Assert.Contains("Achievement 'ACH_UNLOCK_ONE_DRONE' unlocked!", Play.Log.ToString());
        // Each of these log lines must appear exactly once across the scene changes, so neither
        // the unlock nor the stats request repeats.
        Assert.Single(Regex.Matches(Play.Log.ToString(), "ACH_UNLOCK_ONE_DRONETrue"));
        Assert.Single(Regex.Matches(Play.Log.ToString(), "Received stats and achievements from Steam"));
    }
}
