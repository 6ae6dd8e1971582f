/*
 * Builds the three scenes in code. Register adds three builders to Engine.Scenes, and
 * SceneManager.LoadScene later runs one by its index. Each builder creates objects with Make,
 * gives them placeholder sprites, colliders and bodies, and sets script fields either directly or
 * through Set, which uses reflection and so also reaches private fields. Town fills the static
 * fields from prefabs to templates, and Game, Coop and the helpers read them afterwards, so Town
 * must run first in any scene that uses them. Menu never calls Town and never reads those fields.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// The scenes the game's project would hold, built in code from its scripts, each object wired as its
/// script expects, with blank placeholder art that only has names: 0 the menu, 1 the single-player
/// game, 2 the split-screen co-op game. The street's top is at y 0; parcels are on layer 8.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Parcels are put on this layer, and Drone builds takeMask as 1 &lt;&lt; 8 = 256, a mask that
    /// covers this layer alone.
    /// </summary>
    const int ParcelLayer = 8;
    static readonly string[] DroneNames = { "Swift", "Raincoat", "Magnet", "Stacker", "Blaze" };
    /// <summary>
    /// Each row matches DroneNames by index and holds Battery, Health, Speed and BearingCapacity,
    /// in the order Drone reads them. For example, Stacker (index 3) gets 150, 15, 35 and 50. The
    /// maxima that Menu passes to CopterChoose (150, 20, 60, 60) are at or above the matching value
    /// in every row.
    /// </summary>
    static readonly float[][] DroneStats = { new[] { 100f, 10, 40, 40 }, new[] { 120f, 12, 45, 45 }, new[] { 100f, 10, 40, 40 }, new[] { 150f, 15, 35, 50 }, new[] { 130f, 20, 55, 50 } };
    /// <summary>
    /// Game builds its maps (Map) and its post-process profiles (Profile) in this order, so index k
    /// of LevelStart.BuildManager and index k of LevelStart.profile both belong to the same name.
    /// </summary>
    static readonly string[] MapNames = { "City", "Winter", "Desert" };
    /// <summary>
    /// Map picks k % 3 from this array, so its nine obstacles run rain, snow, wind three times
    /// over.
    /// </summary>
    static readonly string[] Weathers = { "rain", "snow", "wind" };

    /// <summary>
    /// Town sets these fields and later builders read them, so they always refer to the objects of
    /// the most recent scene that called Town.
    /// </summary>
    static GameObject prefabs;
    static BoxScript[] parcels;
    static Transform postbox;
    static GameObject spark, moneyFx;
    static BuildTemplates templates;

    public static void Register()
    {
        Engine.Scenes.Add(Menu);
        Engine.Scenes.Add(Game);
        Engine.Scenes.Add(Coop);
    }

    static void Menu()
    {
        // The Steam object is made only while SteamManager reports that it is not initialized, so
        // loading the menu again after Steam has started adds no second one.
        if (!SteamManager.Initialized)
        {
            GameObject steam = Make("Steam");
            steam.AddComponent<SteamManager>();
            steam.AddComponent<SteamStatsAndAchievements>();
        }
        Make("Localization").AddComponent<LocalizationManager>();
        Label("Title", null).gameObject.AddComponent<LocalizedText>().key = "Title";
        GameObject shopTitle = Make("ShopTitle");
        shopTitle.AddComponent<TextMesh>();
        shopTitle.AddComponent<LocalizedText>().key = "Shop";
        // The menu's drones are all made inactive at x 0. CopterChoose holds them in DroneNames
        // order, so Copters[i], DroneCost[i] and SavedDrone[i] all describe the same drone.
        CopterMovement[] drones = Enumerable.Range(0, DroneNames.Length).Select(i => Drone(i, 0, false)).ToArray();
        GameObject menu = Make("Menu");
        MenuInterface mi = menu.AddComponent<MenuInterface>();
        mi.MoneyText = Label("Money", null);
        mi.audiosource = menu.AddComponent<AudioSource>();
        mi.check = Clip("check");
        mi.select = Clip("select");
        GameObject play = Label("Play", null, "PLAY").gameObject;
        mi.Play = play.AddComponent<Button>();
        // The menu has no HUD, so an inactive root object named Death stands in as LevelManager's
        // death screen and holds its Restart button.
        Screens(play, Make("Death", null, 0, 0, false));
        CopterChoose shop = menu.AddComponent<CopterChoose>();
        shop.Copters = drones;
        // Prices follow the drone index, so Swift costs 0 and Blaze costs 400. Only Swift is
        // marked as saved. Program.Load checks a purchase only for a nonzero drone, which matches
        // drone 0 being owned from the start.
        shop.DroneCost = new[] { 0, 100, 200, 300, 400 };
        shop.MI = mi;
        // The numbers carry the f suffix because FieldInfo.SetValue performs no numeric
        // conversion. A boxed int written into a float field would throw.
        Set(shop, "SavedDrone", new[] { true, false, false, false, false }, "Cost", Label("Cost", null),
            "batteryShow", Make("BatteryBar").transform, "healthShow", Make("HealthBar").transform,
            "speedShow", Make("SpeedBar").transform, "bearingCapacityShow", Make("CapacityBar").transform,
            "maxBattery", 150f, "maxHealth", 20f, "maxSpeed", 60f, "maxBearingCapacity", 60f,
            "lockScreen", Label("Lock", null, "LOCKED").gameObject, "startButton", mi.Play, "DroneImage", Make("DroneImage").AddComponent<Image>());
    }

    static void Game()
    {
        // Both blocks are built by Block, so City and Night each get the same seven levels.
        Make("GlobalLevel").AddComponent<GlobalLevel>().levelBlocks = new[] { Block("City"), Block("Night") };
        Make("Localization").AddComponent<LocalizationManager>();
        // Town must come before Hud and Manager below, because they read moneyFx, postbox and
        // parcels.
        Town();
        Camera camera = Cam("Main Camera", 0, "MainCamera");
        camera.gameObject.AddComponent<PostProcessVolume>();
        camera.gameObject.AddComponent<CameraFollow>();
        // Vision and Destroyer are children of the camera, so they move with it. Vision spans x
        // -8.9 to 8.9 around the camera. Destroyer is centred at -12 and is 2 wide, so it spans
        // -13 to -11 and sits 2.1 units beyond Vision's left edge.
        Box(Make("Vision", camera.transform, 0, 0, true, "Vision"), 17.8f, 10, true);
        GameObject destroyer = Make("Destroyer", camera.transform, -12, 0);
        Box(destroyer, 2, 30, true);
        destroyer.AddComponent<Destroyer>();
        // All five drones start inactive. LevelStart.Player receives them in DroneNames order.
        CopterMovement[] drones = Enumerable.Range(0, DroneNames.Length).Select(i => Drone(i, 0, false)).ToArray();
        GameObject[] maps = Enumerable.Range(0, MapNames.Length).Select(Map).ToArray();
        // The single-player HUD has an empty name prefix and no Timer label. Its glitch component
        // is the one Cam put on the camera.
        PlayerEffector hud = Hud("", camera.GetComponent<GlitchEffect>(), false);
        foreach (CopterMovement drone in drones) drone.playerEffector = hud;
        // Player is left null here. Only Coop passes a drone's transform.
        DeliveryManager manager = Manager(camera, null, hud);
        ProgressBar progress = Make("Progress").AddComponent<ProgressBar>();
        Set(progress, "MainBar", Make("Bar", progress.transform).transform);
        progress.Clevel = Label("CurrentLevel", progress.transform);
        progress.Nlevel = Label("NextLevel", progress.transform);
        progress.NewLevel = Label("NewLevel", progress.transform, "NEW LEVEL").gameObject;
        progress.NewLevel.SetActive(false);
        progress.MaxPoint = 1;
        LevelManager levels = Screens(Make("LevelManager"), hud.Death);
        Make("PixelToggle", levels.Pause.transform).AddComponent<Toggle>().isOn = true;
        // The tutorial's Arrows hint is an active child. SpaceHint and the root-level Controls
        // start inactive.
        Tutorial tutorial = Make("Tutorial", null, -2, 1.3f).AddComponent<Tutorial>();
        tutorial.text = tutorial.gameObject.AddComponent<TextMesh>();
        tutorial.variableJoystick = Make("Joystick").AddComponent<VariableJoystick>();
        tutorial.wasd = Art(Make("Arrows", tutorial.transform), "arrows");
        tutorial.space = Art(Make("SpaceHint", tutorial.transform, 0, 0, false), "space");
        tutorial.Gui = Art(Make("Controls", null, 0, 0, false), "controls");
        LevelStart start = Make("LevelStart").AddComponent<LevelStart>();
        start.manager = manager;
        start.BuildManager = maps;
        start.Player = drones.Select(d => d.gameObject).ToArray();
        start.profile = MapNames.Select(Profile).ToArray();
        start.camera = camera;
    }

    static void Coop()
    {
        // Town runs first because Giver, ChargerAt, Manager and the Weather obstacle below depend
        // on spark, postbox, parcels, templates and prefabs.
        Town();
        // Both cameras sit at y 2.3 and z -10, one at x -1 and one at x 1. Only Camera1 carries
        // the MainCamera tag.
        Camera camera1 = Cam("Camera1", -1, "MainCamera"), camera2 = Cam("Camera2", 1, "Untagged");
        // Unlike in Game, both drones are made active, at x -1 and x 1. Drone sets player1 on
        // every drone, so the second drone is switched to player2 and given its own joystick.
        CopterMovement drone1 = Drone(0, -1, true), drone2 = Drone(1, 1, true);
        drone2.player1 = false;
        drone2.player2 = true;
        drone2.variableJoystick = Make("Joystick2").AddComponent<VariableJoystick>();
        Follow(camera1, drone1);
        Follow(camera2, drone2);
        Giver(null, -5);
        Giver(null, 5);
        PlayerEffector hud1 = Hud("P1", camera1.GetComponent<GlitchEffect>(), true), hud2 = Hud("P2", camera2.GetComponent<GlitchEffect>(), true);
        // Each HUD is given its own drone and the other HUD, with plthis and plthat swapped (1 and
        // 2 against 2 and 1), so the two HUDs mirror each other.
        Set(hud1, "player", drone1, "player2", hud2, "plthis", 1, "plthat", 2);
        Set(hud2, "player", drone2, "player2", hud1, "plthis", 2, "plthat", 1);
        drone1.playerEffector = hud1;
        drone2.playerEffector = hud2;
        // The DeliveryManager here is wired to camera1, drone1 and hud1 only. DeliveryHandlerCoop
        // below holds both players, and it shares the same postbox and parcel prefabs with the
        // manager.
        Manager(camera1, drone1.transform, hud1);
        DeliveryHandlerCoop coop = Make("DeliveryHandlerCoop").AddComponent<DeliveryHandlerCoop>();
        coop.Camera1 = camera1;
        coop.Camera2 = camera2;
        coop.TextSign1 = Make("Sign1", null, 0, 0, false).AddComponent<TextMesh>();
        coop.TextSign2 = Make("Sign2", null, 0, 0, false).AddComponent<TextMesh>();
        coop.Sign1 = coop.TextSign1.transform;
        coop.Sign2 = coop.TextSign2.transform;
        coop.Player1 = drone1.transform;
        coop.Player2 = drone2.transform;
        coop.Effector1 = hud1;
        coop.Effector2 = hud2;
        coop.Postboxs = new[] { postbox };
        coop.Deliveries = parcels;
        TownGenerator town = Make("Town").AddComponent<TownGenerator>();
        // The town array is nine empty slots. The 10f is a float literal so that SetValue can
        // store it, since SetValue does no conversion.
        Set(town, "buildings", templates, "distance", 10f, "town", new Transform[9]);
        town.Player = drone1.transform;
        // The wind obstacle is made active, but its parent is the inactive prefabs holder, so it
        // is not active in the hierarchy.
        Set(Make("Weather").AddComponent<ObstacleSystem>(), "mainObstacle", Weather(prefabs.transform, "wind", true));
    }

    /// <summary>
    /// What both game scenes share: the ground, the prefabs (children of an inactive holder, so that
    /// only their copies run), the BuildTemplates pools and the BuildingManager.
    /// </summary>
    static void Town()
    {
        // The ground is 1 unit tall and centred at y -0.5, so its top edge is at y 0.
        Box(Art(Make("Ground", null, 0, -0.5f), "street"), 6000, 1);
        prefabs = Make("Prefabs", null, 0, 0, false);
        // Parcel index 0 is plain, 1 explodes and 2 is electric. Manager and DeliveryHandlerCoop
        // share this array.
        parcels = new[] { ParcelPrefab("Parcel", false, false), ParcelPrefab("BoomParcel", true, false), ParcelPrefab("ElectricParcel", false, true) };
        postbox = Prop("Postbox").transform;
        postbox.gameObject.AddComponent<DeliveryPost>();
        // spark must be assigned before ChargerAt runs on the next line, because ChargerAt reads
        // the static field when it is called. Moved below, this charger would get a null spark, or
        // one left over from an earlier scene.
        spark = Prop("Spark");
        moneyFx = Prop("MoneyFx");
        // One charger object is shared. It appears in both the street list and the roof list and
        // is also BuildingManager.Charger.
        GameObject charger = ChargerAt(prefabs.transform, 0, 0);
        GameObject[] street = { Prop("Lamp"), Prop("Bench"), Prop("Bin"), charger, HydrantAt(prefabs.transform, 0, 0), Prop("Tree"), Prop("Sign"),
            Prop("Bush"), Prop("Car"), Prop("Van"), Prop("Kiosk"), Prop("Fountain"), Prop("Statue"), Prop("Truck"), Prop("Bus") };
        GameObject[] roof = { Prop("Antenna"), Prop("Dish"), charger };
        templates = Make("BuildTemplates").AddComponent<BuildTemplates>();
        templates.Building = Enumerable.Range(0, 10).Select(BuildingPrefab).ToArray();
        templates.StreetProps = street;
        templates.RoofProps = roof;
        BuildingManager manager = Make("BuildingManager").AddComponent<BuildingManager>();
        manager.Build = new[] { Tiles("brick"), Tiles("glass") };
        // The first three street props are Lamp, Bench and Bin, and the first two roof props are
        // Antenna and Dish. BuildingManager's lists therefore leave out the charger, which it
        // holds separately in Charger.
        manager.StreetObj = street.Take(3).ToArray();
        manager.RoofObj = roof.Take(2).ToArray();
        manager.Charger = charger;
    }

    static GameObject Map(int m)
    {
        // Each map root starts inactive and is named after its MapNames entry.
        GameObject map = Make(MapNames[m], null, 0, 0, false);
        for (int k = 0; k < 60; k++)
        {
            // Sixty slots sit at x 9, 19, … 599. Each is a 1 by 0.5 trigger with a LevelGenerator.
            GameObject slot = Make("Slot", map.transform, 9 + 10 * k, 0);
            Box(slot, 1, 0.5f, true);
            slot.AddComponent<LevelGenerator>();
        }
        for (int k = -2; k < 31; k++)
        {
            // k runs from -2 to 30, which gives 33 tiles centred at x -40, -20, … 600. Each tile
            // is 20 wide, so together they cover x -50 to 610 at height 8.
            GameObject sky = Make("Sky", map.transform, 20 * k, 8);
            Box(sky, 20, 6, true);
            LevelGenerator tile = sky.AddComponent<LevelGenerator>();
            tile.main = true;
            tile.BG = new[] { Picture(MapNames[m] + "Sky0"), Picture(MapNames[m] + "Sky1") };
            tile.SR = sky.AddComponent<SpriteRenderer>();
        }
        ObstacleSystemDebug weather = Make("Weather", map.transform).AddComponent<ObstacleSystemDebug>();
        // The obstacles are children of an active Weather object that sits under the inactive map,
        // so none of them is active in the hierarchy until the map is activated.
        weather.Obstacles = Enumerable.Range(0, 9).Select(k => Weather(weather.transform, Weathers[k % 3], false)).ToArray();
        GameObject house = Make("StartBuilding", map.transform);
        Box(Art(Make("Roof", house.transform, 0, 5), "roof"), 7, 0.5f);
        // The interior is 5 tall and centred at y 2.5, so it spans y 0 to 5 and meets the roof at
        // y 5.
        GameObject inside = Make("Build", house.transform, 0, 2.5f, true, "Build");
        Box(inside, 7, 5, true);
        Body(inside, RigidbodyType2D.Kinematic);
        Giver(house.transform, 3);
        ChargerAt(house.transform, -3, 0.5f);
        // The electric zone spans x -6.25 to -4.75, just left of the building's edge at -3.5. The
        // hydrant stands further out, at -9.
        GameObject zone = Art(Make("ElectricZone", house.transform, -5.5f, 1), "sparks");
        Box(zone, 1.5f, 2, true);
        zone.AddComponent<Electicity>();
        HydrantAt(map.transform, -9, 0);
        return map;
    }

    static GameObject BuildingPrefab(int i)
    {
        // Heights cycle 3, 4, 5 as i goes up. For example, i = 4 gives h = 4: the interior is
        // centred at 2, the roof is at 4, the roof spots are at 4.5 and the giver is at 4.75.
        float h = 3 + i % 3;
        GameObject g = Make("Building" + i, prefabs.transform);
        Box(Art(Make("Roof", g.transform, 0, h), "roof"), 8, 0.5f);
        GameObject inside = Make("Build", g.transform, 0, h / 2, true, "Build");
        Box(inside, 8, h, true);
        Body(inside, RigidbodyType2D.Kinematic);
        g.AddComponent<Building>().PostSpots = new[] { Make("PostSpot", g.transform, 3, 0.5f).transform };
        Make("StreetSpot", g.transform, -3, 0.5f).AddComponent<Spawner>().Type = "Street";
        Make("RoofSpot", g.transform, 2, h + 0.5f).AddComponent<Spawner>().Type = "Roof";
        Make("StreetProps", g.transform, 0, 0.5f).AddComponent<PropsSpawner>().street = true;
        Make("RoofProps", g.transform, -2, h + 0.5f).AddComponent<PropsSpawner>().roof = true;
        Giver(g.transform, 0, h + 0.75f);
        // This SpriteRenderer has no sprite. The tile index alternates between 0 and 1 with i,
        // which matches the two BuildInfo entries in BuildingManager.Build.
        Art(Make("Tile", g.transform, 0, 1.5f), null).AddComponent<Random_Tiles>().tile = i % 2;
        return g;
    }

    static BoxScript ParcelPrefab(string name, bool boom, bool electric)
    {
        GameObject g = Art(Make(name, prefabs.transform, 0, 0, true, "Box"), name);
        g.layer = ParcelLayer;
        Body(g, RigidbodyType2D.Dynamic).drag = 0.5f;
        // The parcel gets two colliders: a solid 0.5 square and a larger trigger that is 1 wide
        // for most parcels and 3 for electric ones.
        Box(g, 0.5f, 0.5f);
        Box(g, electric ? 3 : 1, electric ? 3 : 1, true);
        BoxScript box = g.AddComponent<BoxScript>();
        box.boom = boom;
        box.electricity = electric;
        for (int i = 0; i < 2; i++)
        {
            // The two debris pieces sit at x -0.1 and 0.1. Their colliders start disabled and
            // their bodies are kinematic.
            GameObject debris = Make("Debris", g.transform, i * 0.2f - 0.1f, 0);
            Box(debris, 0.2f, 0.2f).enabled = false;
            Body(debris, RigidbodyType2D.Kinematic);
        }
        if (boom)
        {
            // The explosion child starts inactive. Its blast is a trigger circle of radius 3.
            box.Boom = Art(Make("Explosion", g.transform, 0, 0, false), "explosion");
            CircleCollider2D blast = box.Boom.AddComponent<CircleCollider2D>();
            blast.radius = 3;
            blast.isTrigger = true;
            box.Boom.AddComponent<Explosion>();
        }
        return box;
    }

    static CopterMovement Drone(int i, float x, bool active)
    {
        GameObject g = Art(Make(DroneNames[i], null, x, 0.3f, active, "Player"), DroneNames[i]);
        Rigidbody2D body = Body(g, RigidbodyType2D.Dynamic);
        // With zero gravity, drag 1 and rotation frozen, the drone moves only as its scripts push
        // it.
        body.gravityScale = 0;
        body.drag = 1;
        body.freezeRotation = true;
        Box(g, 1, 0.5f);
        CopterMovement copter = g.AddComponent<CopterMovement>();
        float[] s = DroneStats[i];
        copter.Characteristics = new Characteristics { Battery = s[0], Health = s[1], Speed = s[2], BearingCapacity = s[3], SpeedOfCharge = 0.5f };
        copter.player1 = true;
        copter.rb = body;
        copter.Icon = Picture(DroneNames[i] + "Icon");
        copter.AudioSource = g.AddComponent<AudioSource>();
        copter.pup = new[] { Clip("pup") };
        copter.Ouch = new[] { Clip("ouch") };
        copter.Connect = Clip("connect");
        copter.eye = Make("Eye", g.transform).transform;
        copter.vint = new[] { Make("Rotor", g.transform, -0.4f, 0.3f), Make("Rotor", g.transform, 0.4f, 0.3f) };
        copter.Hands1 = Make("Hands", g.transform);
        copter.Hands2 = Make("BrokenHands", g.transform, 0, 0, false);
        copter.Hand1 = Make("Hand1", copter.Hands1.transform, -0.2f, -0.25f);
        copter.Hand2 = Make("Hand2", copter.Hands1.transform, 0.2f, -0.25f);
        copter.Hand11 = Make("Hand11", copter.Hand1.transform, 0, -0.1f);
        copter.Hand21 = Make("Hand21", copter.Hand2.transform, 0, -0.1f);
        // Per-index abilities: Blaze (4) gets fire, Magnet (2) and Stacker (3) auto-take parcels,
        // and only Stacker gets the multi-carry controller, limited to two parcels.
        copter.fire = i == 4;
        if (copter.fire) copter.Pfire = new[] { Make("Fire", g.transform, 0, -0.3f).AddComponent<ParticleSystem>() };
        // Storing either component in a PropController variable requires MultiPropsController to
        // derive from PropController, which this assignment shows it does.
        PropController props = i == 3 ? g.AddComponent<MultiPropsController>() : g.AddComponent<PropController>();
        if (props is MultiPropsController multi) multi.MaxProp = 2;
        props.AutoTake = i == 2 || i == 3;
        props.MultiTake = i == 3;
        LineRenderer line = g.AddComponent<LineRenderer>();
        line.enabled = false;
        CableComponent cable = g.AddComponent<CableComponent>();
        cable.enabled = false;
        // Both joints, the line renderer and the cable start disabled, so a fresh drone carries
        // nothing.
        Set(props, "takeMask", (LayerMask)(1 << ParcelLayer), "connector", Joint(g), "soketConnector", Joint(g),
            "cableComponet", cable, "cableRender", line, "player", copter);
        return copter;
    }

    static PlayerEffector Hud(string prefix, GlitchEffect glitch, bool timed)
    {
        // The prefix keeps the two co-op HUDs' object names distinct, for example P1Info and
        // P2Info, so they can be told apart by name.
        GameObject g = Make(prefix + "Effector");
        g.AddComponent<AudioSource>();
        PlayerEffector hud = g.AddComponent<PlayerEffector>();
        Transform canvas = Make(prefix + "Canvas").transform;
        hud.Info = Label(prefix + "Info", canvas);
        hud.Energy = Label(prefix + "Energy", canvas);
        hud.Healty = Label(prefix + "Health", canvas);
        hud.GlobalMoney = Label(prefix + "GlobalMoney", canvas);
        hud.Money = Label(prefix + "Money", canvas, "0");
        hud.MoneyTimerText = Label(prefix + "MoneyTimer", canvas);
        // Only the timed co-op HUDs get a Timer label, and it starts at 360.
        if (timed) hud.Timer = Label(prefix + "Timer", canvas, "360");
        hud.Death = Make(prefix + "Death", canvas, 0, 0, false);
        hud.DeathText = Label(prefix + "DeathText", hud.Death.transform);
        hud.MoneyEffector = moneyFx;
        hud.GlitchEffect = glitch;
        hud.GetMoney = Clip("getMoney");
        return hud;
    }

    static DeliveryManager Manager(Camera camera, Transform player, PlayerEffector hud)
    {
        DeliveryManager manager = Make("DeliveryManager").AddComponent<DeliveryManager>();
        manager.ManagerCamera = camera;
        manager.TextSign = Make("Sign", null, 0, 0, false).AddComponent<TextMesh>();
        manager.Sign = manager.TextSign.transform;
        manager.Player = player;
        manager.Postboxs = new[] { postbox };
        manager.Effector = hud;
        // CurrentTask is a one-slot array that starts empty.
        manager.CurrentTask = new DeliveryTask[1];
        manager.Deliveries = parcels;
        return manager;
    }

    static LevelManager Screens(GameObject host, GameObject death)
    {
        LevelManager levels = host.AddComponent<LevelManager>();
        // Pause and Loader are inactive root objects. Resume sits under Pause and Restart under
        // the given death object, so each button shows only with its screen.
        levels.Pause = Label("Pause", null, "PAUSE").gameObject;
        levels.resume = Label("Resume", levels.Pause.transform, "RESUME").gameObject.AddComponent<Button>();
        levels.Pause.SetActive(false);
        levels.Death = death;
        levels.restart = Label("Restart", death.transform, "RESTART").gameObject.AddComponent<Button>();
        levels.Loader = Label("Loader", null, "LOADING").gameObject;
        levels.Loader.SetActive(false);
        return levels;
    }

    static Camera Cam(string name, float x, string tag)
    {
        GameObject g = Make(name, null, 0, 0, true, tag);
        g.transform.position = new Vector3(x, 2.3f, -10);
        // The camera gets a kinematic body.
        Body(g, RigidbodyType2D.Kinematic);
        g.AddComponent<GlitchEffect>();
        return g.AddComponent<Camera>();
    }

    static void Follow(Camera camera, CopterMovement drone)
    {
        CamerFolowStandart follow = camera.gameObject.AddComponent<CamerFolowStandart>();
        follow.Folow = drone.transform;
        follow.Offset = new Vector3(0, 2, -10);
    }

    static void Giver(Transform parent, float x, float y = 0.5f)
    {
        // The default y of 0.5 puts the bottom of the 1 by 1 trigger on the street top at y 0.
        GameObject giver = Art(Make("Giver", parent, x, y), "giver");
        Box(giver, 1, 1, true);
        Set(giver.AddComponent<DeliveryGiver>(), "spawnPoint", new Vector3(0, 0.2f, 0));
    }

    static GameObject ChargerAt(Transform parent, float x, float y)
    {
        GameObject g = Art(Make("Charger", parent, x, y), "charger");
        Box(g, 1, 1, true);
        Body(g, RigidbodyType2D.Kinematic);
        // OnSoketConnectFx takes whatever spark holds when this is called.
        g.AddComponent<Soket>().OnSoketConnectFx = spark;
        return g;
    }

    static GameObject HydrantAt(Transform parent, float x, float y)
    {
        GameObject g = Art(Make("Hydrant", parent, x, y), "hydrant");
        // The offset of 1.5 raises the 1 by 3 trigger so that it spans y 0 to 3 above the hydrant.
        // The water child starts inactive.
        Box(g, 1, 3, true).offset = new Vector2(0, 1.5f);
        Hydrant hydrant = g.AddComponent<Hydrant>();
        hydrant.up = true;
        hydrant.force = 20;
        hydrant.hydro = Art(Make("Water", g.transform, 0, 1.5f, false), "water");
        return g;
    }

    static Obstacle Weather(Transform parent, string type, bool active)
    {
        Obstacle weather = Art(Make(type, parent, 0, 0, active), type).AddComponent<Obstacle>();
        weather.type = type;
        weather.speed = 30;
        return weather;
    }

    static LevelBlock Block(string name)
    {
        LevelBlock block = ScriptableObject.CreateInstance<LevelBlock>();
        block.name = block.BlockName = name;
        // Level k gets Hardness (k + 1) / 10 and MaxDeliveryCount 5 + k, so the values run 0.1 to
        // 0.7 and 5 to 11.
        block.Levels = Enumerable.Range(0, 7).Select(k => new Level { Hardness = (k + 1) / 10f, MaxDeliveryCount = 5 + k }).ToArray();
        return block;
    }

    static PostProcessProfile Profile(string name)
    {
        PostProcessProfile profile = ScriptableObject.CreateInstance<PostProcessProfile>();
        profile.name = name;
        return profile;
    }

    static BuildInfo Tiles(string name) => new BuildInfo { standart = new[] { Picture(name + "0"), Picture(name + "1") }, sprite = new[] { Picture(name + "Rare") }, flip = true };
    static GameObject Prop(string name) => Art(Make(name, prefabs.transform), name);
    /// <summary>
    /// Each call makes a new Sprite, so two calls with the same name give distinct objects that
    /// share only the name.
    /// </summary>
    static Sprite Picture(string name) => new Sprite { name = name };
    static AudioClip Clip(string name) => new AudioClip { name = name };

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, bool active = true, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        // With worldPositionStays false the local values are kept, and the next line then places
        // the object relative to its parent.
        g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, 0);
        // In the Core stub, AddComponent wakes a MonoBehaviour only while its object is active in
        // the hierarchy, so scripts added after an object is made inactive here stay unwoken until
        // that object activates.
        g.SetActive(active);
        return g;
    }

    static GameObject Art(GameObject g, string sprite)
    {
        // A null name still adds a SpriteRenderer, but leaves it without a sprite.
        g.AddComponent<SpriteRenderer>().sprite = sprite == null ? null : Picture(sprite);
        return g;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static BoxCollider2D Box(GameObject g, float width, float height, bool trigger = false)
    {
        BoxCollider2D box = g.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    static Rigidbody2D Body(GameObject g, RigidbodyType2D type)
    {
        Rigidbody2D body = g.AddComponent<Rigidbody2D>();
        body.bodyType = type;
        return body;
    }

    static Joint2D Joint(GameObject g)
    {
        Joint2D joint = g.AddComponent<Joint2D>();
        // Joints are made disabled, so nothing is attached until a script enables them.
        joint.enabled = false;
        return joint;
    }

    /// <summary>Sets fields by name, as the scene file's serialized values would, private ones included.</summary>
    static void Set(object target, params object[] pairs)
    {
        // Pairs alternate a field name and a value, so the array length must be even. An odd
        // length throws IndexOutOfRangeException.
        for (int i = 0; i < pairs.Length; i += 2)
        {
            FieldInfo field = null;
            // The search climbs through the base types until a class declares the field. If no
            // class does, t becomes null after System.Object and the GetField call throws
            // NullReferenceException.
            for (Type t = target.GetType(); field == null; t = t.BaseType)
                field = t.GetField((string)pairs[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            field.SetValue(target, pairs[i + 1]);
        }
    }
}
