// The start's battle part: the scenes BattleOne..BattleFive and TutorialScene (maps from Data/) and their prefabs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.TowarIO.Scripts.Cards.Gameplay;
using Assets.TowarIO.Scripts.Gameplay;
using Telsafen.Kepler.Client.Alliance;
using Telsafen.Kepler.Client.Storage;
using Telsafen.Kepler.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Make;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the battle scenes and their prefabs in code. Register links each scene name and resource
/// path to a factory method. The factories create GameObjects, add components and fill serialized
/// fields through Set. Each map comes from a text grid read once and cached.
/// </summary>
public static class Battle
{
    // Index: the camera level id of CameraController.
    public static readonly string[] Scenes = { LevelsNames.TutorialSceneName, LevelsNames.BattleSceneName, LevelsNames.BattleSceneTwoName,
        LevelsNames.BattleSceneThreeName, LevelsNames.BattleSceneFourName, LevelsNames.BattleSceneFiveName };
    /// <summary>
    /// Pitch is the camera's downward angle in degrees and Height its height. View and the camera
    /// rotation in LocalPlayer both use them, so the computed positions match what the camera
    /// actually sees.
    /// </summary>
    const float Pitch = 60, Height = 16;
    /// <summary>
    /// One particle prefab path shared by several effects: tower and unit fire, smoke and the
    /// obelisk attack.
    /// </summary>
    const string Fx = "Battle/Fx";

    public static void Register()
    {
        // Each lambda captures its own loop variable, so every scene name builds its own map.
        foreach (string s in Scenes) SceneManager.Register(s, () => Scene(s));
        Resources.Register("Player", LocalPlayer);
        // A bot is a Player with Enemy added, and has no camera or UI.
        Resources.Register("Bot", () => Go("Bot", null, typeof(Player), typeof(Enemy), typeof(PhotonView), typeof(AudioSource)));
        foreach (string n in new[] { ObjectsNames.UnitName, ObjectsNames.UnitNameZ, ObjectsNames.UnitNameX,
            ObjectsNames.UnitNameH, ObjectsNames.UnitNameV, ObjectsNames.UnitNameP }) Resources.Register(n, () => Unit(n));
        foreach (string k in new[] { "", "Z", "C", "H", "V", "P" })
            for (int l = 1; l <= 5; l++) { string n = k + "tower" + l; Resources.Register(n, () => Model(n)); }
        foreach (string n in new[] { "TowerFire", "TowerNapalm" }) Resources.Register(n, () => Go(n, null, typeof(PhotonView), typeof(ParticleSystem)));
        Resources.Register("Obelisk", Obelisk);
        Resources.Register("PopUp", PopUp);
        Resources.Register(Fx, () => Go("Effect", null, typeof(ParticleSystem)));
        Resources.Register("Battle/Decal", () => Go("Scorch", null, typeof(Decal)));
        Resources.Register("Battle/Camera", () => Tagged(Go("ReplacementCamera", null, typeof(Camera)), "MainCamera"));
        Resources.Register("Battle/LongHold", () => Go("LongHoldHint"));
        Resources.Register("Battle/Banner", Banner);
        Resources.Register("Battle/Notification", Notification);
        Resources.Register("Battle/Board", Board);
        Resources.Register("Battle/Surrender", () =>
        {
            var n = Add<SurrenderNotification>("SurrenderNotification");
            // Creates the notification and fills its text field with a Text child.
            return n.Set("text", Make.Text("Text", n.transform)).gameObject;
        });
    }

    /// <summary>
    /// Looks a prefab up by the path it was registered under.
    /// </summary>
    static GameObject Prefab(string path) => Resources.Load<GameObject>(path);
    /// <summary>
    /// Deactivates the object and returns it, so the call can be chained inside Set arguments.
    /// </summary>
    static GameObject Off(GameObject g) { g.SetActive(false); return g; }
    static GameObject Tagged(GameObject g, string tag) { g.tag = tag; return g; }

    #region Maps

    class Map
    {
        /// <summary>
        /// W is the count of x columns and H the count of z rows. C is indexed [x, z].
        /// </summary>
        public int W, H;
        public char[,] C;
        public Vector3 Find(char c)
        {
            // Scans x, then z, and returns the first match. When the character is absent it
            // returns the zero vector, so a missing start marker gives the view of the map's
            // origin.
            for (int x = 0; x < W; x++) for (int z = 0; z < H; z++) if (C[x, z] == c) return new Vector3(x, 0, z);
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Caches each map by scene name, so the file is read only once even though LocalPlayer reads
    /// all six maps.
    /// </summary>
    static readonly Dictionary<string, Map> maps = new Dictionary<string, Map>();

    // The grid as seen from above: a line is a row of x, the first line the highest z; a cell is one unit of the world.
    static Map MapOf(string scene)
    {
        if (maps.TryGetValue(scene, out Map m)) return m;
        // Blank lines are dropped before counting rows.
        string[] rows = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Data", scene + ".txt")).Where(r => r.Length > 0).ToArray();
        // The width is the longest row's length; shorter rows are padded with '.' ground below.
        m = new Map { W = rows.Max(r => r.Length), H = rows.Length };
        m.C = new char[m.W, m.H];
        // Row i goes to z = H - 1 - i. With three rows, the first line becomes z 2 and the last
        // line z 0.
        for (int i = 0; i < m.H; i++) for (int x = 0; x < m.W; x++) m.C[x, m.H - 1 - i] = x < rows[i].Length ? rows[i][x] : '.';
        return maps[scene] = m;
    }

    // Where the camera stands to look at a point of the ground.
    static Vector3 View(Vector3 p)
    {
        // Height / tan(Pitch) is the ground distance from the camera to the point it looks at.
        // Multiplying by sin 45° splits that distance evenly between x and z, matching the 45°
        // yaw. With 16 and 60°: 16 / 1.732 ≈ 9.24, and × 0.707 ≈ 6.53 back on each axis.
        float d = Height / Mathf.Tan(Pitch * Mathf.Deg2Rad) * Mathf.Sin(45 * Mathf.Deg2Rad);
        return new Vector3(p.x - d, Height, p.z - d);
    }

    #endregion

    #region Scenes

    // '.' ground, '#' road, 'T' neutral tower, '1'..'4' start towers; in the tutorial 'a'..'c' its first towers, then the first '2'.
    static void Scene(string name)
    {
        Map m = MapOf(name);
        // Resets the shared map state for the new scene, with every array sized W by H.
        GameplayStorage.MapSizeX = m.W;
        GameplayStorage.MapSizeZ = m.H;
        GameplayStorage.MapTiles = new byte[m.W, m.H];
        GameplayStorage.MapTowers = new Tower[m.W, m.H];
        GameplayStorage.Towers = new List<Tower>();

        Transform socket = Go(ObjectsNames.GamePlay).transform;
        // Slots 0 to 2 hold the towers marked 'a' to 'c', and slot 3 holds the first tower marked
        // '2'.
        var tutorial = new GameObject[4];
        for (int x = 0; x < m.W; x++)
            for (int z = 0; z < m.H; z++)
            {
                char c = m.C[x, z];
                if (c == '.') continue;
                // Roads become tile 2 and every tower cell tile 1; ground cells stay 0. MiniMap
                // colours its cells from these codes.
                GameplayStorage.MapTiles[x, z] = (byte)(c == '#' ? 2 : 1);
                if (c == '#') continue;
                // Start towers '1' to '4' get that digit as their owner string; every other tower
                // gets "0".
                Tower t = GameplayStorage.MapTowers[x, z] = TowerAt(socket, x, z, c >= '1' && c <= '4' ? c.ToString() : "0");
                if (c >= 'a' && c <= 'c') tutorial[c - 'a'] = t.gameObject;
                // "First" follows the scan order, x outer and z inner.
                if (c == '2' && tutorial[3] == null) tutorial[3] = t.gameObject;
            }
        if (name == LevelsNames.TutorialSceneName) Tutorial(m, tutorial);

        // One manager object carries the game manager, gameplay, effects and card service.
        GameObject g = Go(ObjectsNames.GameManager, null, typeof(PhotonView), typeof(TowarIOGameManager), typeof(Gameplay), typeof(EffectFactory), typeof(GameplayCardService));
        var manager = g.GetComponent<TowarIOGameManager>();
        manager.playerPrefab = Prefab("Player");
        manager.aiPrefab = Prefab("Bot");
        manager.Set("firstNameSyllables", "ka ri to mo ne sa lu vi ra do zen mi".Split(' '));
        var gameplay = g.GetComponent<Gameplay>();
        // Eight clips, Clip0 to Clip7, which Player.PlaySound selects by index.
        gameplay.audioClips = Enumerable.Range(0, 8).Select(i => Clip("Clip" + i)).ToArray();
        // Each icon array holds six skin sprites, one per skin index 0 to 5.
        gameplay.playerIcon = Sprites();
        gameplay.playerIconColor = Sprites();
        gameplay.towerIcon = Sprites();
        gameplay.towerIconColor = Sprites();
        // Unit fire and the smoke mask both use the same effect prefab.
        g.GetComponent<EffectFactory>().Set("unitFirePrefab", Prefab(Fx), "smokeMaskParticlesPrefab", Prefab(Fx));
    }

    static Sprite[] Sprites() => Enumerable.Range(0, 6).Select(i => Sprite("Skin" + i)).ToArray();

    // A tower at its cell, named after it ("Tower_3_5"), with a tower model below it.
    static Tower TowerAt(Transform socket, int x, int z, string owner)
    {
        GameObject g = Tagged(Go("Tower_" + x + "_" + z, socket, typeof(PhotonView), typeof(Tower), typeof(AudioSource)), ObjectsTags.Tower);
        // The tower's position inside the socket equals its cell coordinates.
        g.transform.localPosition = new Vector3(x, 0, z);
        var box = g.AddComponent<BoxCollider>();
        box.center = new Vector3(0, .5f, 0);
        // The collider is 0.9 wide, so it does not touch a neighbouring cell's collider. It is 1
        // tall, running from the ground up to height 1.
        box.size = new Vector3(.9f, 1, .9f);
        Tower t = g.GetComponent<Tower>();
        var label = Add<TextMesh>("UnitCount", g.transform);
        label.transform.localPosition = new Vector3(0, 0, -.6f);
        t.Set("unitIndicator", label);
        // Each effect object gets a particle child and starts inactive.
        foreach (string p in new[] { "particleAttack", "particleHealth", "particleBuild", "particleTaunt" })
        {
            GameObject o = Go(p, g.transform);
            Add<ParticleSystem>(ObjectsNames.ChildParticle, o.transform);
            t.Set(p, Off(o));
        }
        t.fightParticle = Add<ParticleSystem>("Fight", g.transform);
        t.fightLightParticle = Add<ParticleSystem>("FightLight", g.transform);
        // Five particle heights, 0.3 apart, matching the five model levels per prefix.
        t.Set("towerUpModel", Off(Go("UpgradeIndicator", g.transform)), "selectEffect", Off(Go("SelectEffect", g.transform)),
            "particleHeight", new[] { 1f, 1.3f, 1.6f, 1.9f, 2.2f }, "popUpPrefab", Prefab("PopUp"), "ownerId", owner);
        // Every tower starts with the level-1 model, whatever its owner.
        t.towerModel = Object.Instantiate(Prefab("tower1"), g.transform, false).GetComponent<TowerModel>();
        return t;
    }

    static void Tutorial(Map m, GameObject[] towers)
    {
        var tc = Add<TutorialController>(ObjectsNames.Tutorial);
        Transform t = tc.transform;
        // Switch and Hide each last half a second. Their events fire at 0.25 and 0.5 seconds.
        Animator anim = Make.Animator(tc.gameObject, "Switch", .5f, "Hide", .5f);
        anim.AddEvent("Switch", .25f, "SwitchTextAnim");
        anim.AddEvent("Hide", .5f, "HideTextAnim");
        // The world positions of the four tutorial towers, in slot order.
        Vector3[] p = towers.Select(o => o.transform.position).ToArray();
        Image back = Make.Image("TutorialBack", t);
        tc.Set("anim", anim, "head", Make.Animator(Go("Head", t)), "tutorialPanelBack", back,
            "tutorialPanel", Make.Text("TutorialText", t), "tutorialTower", towers, "longHoldAnimationPrefab", Prefab("Battle/LongHold"),
            "tutorialCameraPosition", new[] { p[0], p[1], (p[0] + p[1]) / 2, p[2], p[3], new Vector3(m.W - 1, 0, m.H - 1) / 2 }.Select(View));
        // The skip button sits on the text's back: it goes with the text, before the end panel shows.
        Make.Button("SkipTutorial", back.transform, tc.SkipTutorial);
        // The first tower starts strong enough to take the second.
        towers[0].GetComponent<Tower>().UnitCount = 20;
    }

    #endregion

    #region Prefabs

    static GameObject LocalPlayer()
    {
        // The local player prefab. The camera, HUD and panels are built below it.
        GameObject g = Go("Player", null, typeof(Player), typeof(PhotonView), typeof(PlayerManager), typeof(TowerClickHandler), typeof(AudioSource));
        GameObject rig = Go("CameraRig", g.transform);
        GameObject cam = Tagged(Go(ObjectsNames.Camera, rig.transform, typeof(Camera), typeof(CameraController), typeof(AudioSource)), "MainCamera");
        // The rotation uses the same pitch and 45° yaw that View assumes.
        cam.transform.localRotation = Quaternion.Euler(Pitch, 45, 0);
        cam.GetComponent<Camera>().fieldOfView = 27; // inside CameraController's limits: 26 + the first tower
        var cc = cam.GetComponent<CameraController>();
        // For each scene, four camera starts from markers '1' to '4', indexed by playerId - 1. The
        // outer order follows Scenes, which is the camera level id.
        cc.startCamera = Scenes.Select(s => new CameraStartPosition { cameraStartPosition = "1234".Select(c => View(MapOf(s).Find(c))).ToArray() }).ToArray();
        cc.maxCamera = Scenes.Select(s =>
        {
            // Views of the map's first and last cells. They are stored in the order max x, min x,
            // max z, min z.
            Vector3 lo = View(Vector3.zero), hi = View(new Vector3(MapOf(s).W - 1, 0, MapOf(s).H - 1));
            return new MaxCameraPosition { maxCameraPosition = new[] { hi.x, lo.x, hi.z, lo.z } };
        }).ToArray();

        // Two objects are named "PlayerUI": the HUD, made first, is the one the tutorial finds and hides; the Ui above it stays.
        GameObject hud = Go(ObjectsNames.PlayerUi, null, typeof(CanvasGroup));
        // Ui becomes a child of the player, and the HUD is then moved beneath it.
        var ui = Add<Ui>(ObjectsNames.PlayerUi, g.transform);
        Transform u = ui.transform;
        hud.transform.SetParent(u, false);
        ui.playerUI = hud;
        Make.Text(ObjectsNames.TowerCount, hud.transform);
        Make.Button("MiniMapButton", hud.transform, () => ui.OpenMiniMap(true));
        Make.Button("PlayerListButton", hud.transform, () => ui.OpenPlayerList(true));
        Make.Button("SurrenderButton", hud.transform, ui.Surrender);
        Make.Button("CardsButton", hud.transform, ui.ShowCardActivationPanel);
        Make.Button("LeaveButton", hud.transform, ui.FixLeave, ui.LeaveGame);
        var buttons = new GameObject[3];
        var icons = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // The fraction is 1, 2 or 4, giving buttons Send100, Send50 and Send25. Only the first
            // button's icon starts visible.
            int fraction = 1 << i;
            buttons[i] = Make.Button("Send" + 100 / fraction, hud.transform, () => ui.SetPercentUnitDamage(fraction)).gameObject;
            icons[i] = Make.Image(ObjectsNames.PercentIcon, buttons[i].transform).gameObject;
            icons[i].SetActive(i == 0);
        }

        var over = Add<GameOver>(ObjectsNames.GameOver, u);
        GameObject rate = Off(Go("RatePanel", over.transform));
        Make.Button("RateButton", rate.transform, ui.RateGame);
        // Both end screens and the rate panel go into GameOver's fields.
        over.Set("winScreen", EndScreen("Win", ui, over), "loseScreen", EndScreen("Lose", ui, over), "ratePanel", rate);

        var alliance = Add<AllianceBanner>("AllianceScreen", u);
        alliance.gameObject.AddComponent<AudioSource>();
        alliance.Set("bannerPrefab", Prefab("Battle/Banner"), "notificationPrefab", Prefab("Battle/Notification"));
        ui.AllianceScreen = alliance.gameObject;

        // The player list, mini map and tutorial panels all start inactive. Each has a button that
        // closes it again.
        GameObject list = Off(Go("PlayerListPanel", u));
        Make.Button("PlayerListClose", list.transform, () => ui.OpenPlayerList(false));
        GameObject mapPanel = Off(Go("MiniMapPanel", u));
        Make.Button("MiniMapClose", mapPanel.transform, () => ui.OpenMiniMap(false));
        GameObject tutorial = Off(Go("TutorialPanel", u));
        Make.Animator(tutorial, "Hide", 1f);
        Make.Button("CompleteTutorial", tutorial.transform, ui.CompleteTutorialButton);
        // The match's own card panel stays: it loses the close button of the panel prefab.
        var cards = Object.Instantiate(Panels.Load<CardActivationPanel>(), u);
        // Hides the panel prefab's close button in this copy.
        Off(cards.transform.Find("CloseCardPanelButton").gameObject);

        // Fills Ui's serialized fields with the objects built above, including the mini map's grid
        // and its MiniMap component.
        ui.Set("replacementCameraPrefab", Prefab("Battle/Camera"), "audioSource", ui.gameObject.AddComponent<AudioSource>(),
            "surrenderNotificationPrefab", Prefab("Battle/Surrender"), "gameOverPanel", over.gameObject, "boardPlayerPrefab", Prefab("Battle/Board"),
            "leaderboardScreen", Go("Leaderboard", list.transform, typeof(VerticalLayoutGroup)), "selectPercentButtons", buttons,
            "selectPercentIcon", icons, "miniMapPanel", mapPanel, "playerListPanel", list, "tutorialUi", tutorial, "cardActivationPanel", cards,
            "miniMap", Go(ObjectsNames.MiniMap, mapPanel.transform, typeof(GridLayoutGroup), typeof(DynamicGridLayoutGroup), typeof(MiniMap)).GetComponent<MiniMap>());
        // The UI and the camera rig both start inactive.
        g.GetComponent<PlayerManager>().Set("ui", Off(ui.gameObject), "cardActivationPanel", cards, "_camera", Off(rig));
        return g;
    }

    // A win or lose screen: its panels, the cups and double-cups button (shown by default; GameOver hides them on a loss), a way back.
    static GameOverScreen EndScreen(string n, Ui ui, GameOver over)
    {
        // The screen and its battle panel start inactive. The cup panel and the double-cups button
        // inside it start active.
        Transform o = Off(Go(n, over.transform)).transform;
        GameObject battle = Off(Go(n + "Battle", o));
        var s = new GameOverScreen
        {
            ownerPanel = o.gameObject,
            tutorialPanel = Off(Go(n + "Tutorial", o)),
            battlePanel = battle,
            cupPanel = Go(n + "Cups", battle.transform),
            doubleAwardsButton = Make.Button("DoubleCups", battle.transform, over.DoubleCupAds).gameObject
        };
        s.cupText = Make.Text("CupText", s.cupPanel.transform);
        Make.Button("Continue", o, ui.LeaveGame);
        return s;
    }

    static GameObject Unit(string name)
    {
        GameObject g = Go(name, null, typeof(PhotonView), typeof(Unit));
        // Each unit has a 0.3-unit cube collider.
        g.AddComponent<BoxCollider>().size = Vector3.one * .3f;
        var model = Add<MeshRenderer>(ObjectsNames.UnitModel, g.transform);
        // Each unit gets its own new material.
        g.GetComponent<Unit>().Set("unitModel", model.gameObject, "unitShadow", Go("UnitShadow", g.transform), "unitMesh", new[] { model },
            "unitMaterial", new[] { new Material() }, "unitCounterText", Go("UnitCount", g.transform, typeof(Text), typeof(CanvasGroup)).GetComponent<Text>());
        return g;
    }

    static GameObject Model(string name)
    {
        GameObject g = Go(name, null, typeof(PhotonView), typeof(MeshRenderer), typeof(TowerModel));
        // The model's mesh list is its own single renderer.
        g.GetComponent<TowerModel>().Set("meshTower", new[] { g.GetComponent<MeshRenderer>() });
        return g;
    }

    static GameObject Obelisk()
    {
        GameObject g = Go("Obelisk", null, typeof(PhotonView), typeof(Obelisk), typeof(AudioSource));
        // Low, so that a tap through the camera still hits the tower above it.
        var box = g.AddComponent<BoxCollider>();
        // The box spans heights -0.9 to 0.1 and covers 3 by 3 cells.
        box.center = new Vector3(0, -.4f, 0);
        box.size = new Vector3(3, 1, 3);
        Transform origin = Go("AttackOrigin", g.transform).transform;
        // Attacks start 3 units above the obelisk.
        origin.localPosition = new Vector3(0, 3, 0);
        g.GetComponent<Obelisk>().Set("attackEffectPrefab", Prefab(Fx), "scorchDecalPrefab", Prefab("Battle/Decal").GetComponent<Decal>(),
            "attackOrigin", origin, "audioSource", g.GetComponent<AudioSource>());
        return g;
    }

    static GameObject PopUp()
    {
        var p = Add<PopUp>("PopUp");
        Make.Animator(p.gameObject, "Hide", .5f);
        p.Set("addAllianceButton", Make.Button("AddAlliance", p.transform, p.AddToAlliance).gameObject,
            "removeAllianceButton", Make.Button("RemoveAlliance", p.transform, p.RemoveToAlliance).gameObject,
            "tutorialTextObject", new[] { Off(Make.Text("PopUpHint", p.transform).gameObject) });
        Make.Button("Taunt", p.transform, p.TauntTower);
        Make.Button("ClosePopUp", p.transform, p.ClosePopUp);
        return p.gameObject;
    }

    static AllianceBannerButton BannerBase(string name)
    {
        var b = Add<AllianceBannerButton>(name);
        // Banners share a 0.15-second hide animation, triggered by the class's HideTrigger name.
        b.Anim = Make.Animator(b.gameObject, AllianceBannerButton.HideTrigger, .15f);
        return b;
    }

    static GameObject Banner()
    {
        AllianceBannerButton b = BannerBase("AllianceRequest");
        Make.Text("PlayerName", Go("PanelParent", b.transform).transform);
        Make.Button("Accept", b.transform, b.Accept);
        Make.Button("Decline", b.transform, b.Decline);
        // Request banners carry the alliance tag; notifications do not.
        return Tagged(b.gameObject, ObjectsTags.Alliance);
    }

    static GameObject Notification()
    {
        AllianceBannerButton b = BannerBase("AllianceNotification");
        b.FirstPlayerName = Make.Text("FirstPlayer", b.transform);
        b.SecondPlayerName = Make.Text("SecondPlayer", b.transform);
        b.NotificationImage = Make.Image("Result", b.transform);
        // The sprite order is accepted first, then declined.
        b.NotificationSprite = new[] { Sprite("Accepted"), Sprite("Declined") };
        return b.gameObject;
    }

    static GameObject Board()
    {
        GameObject g = Go("PlayerBoard", null, typeof(Image), typeof(PlayerBoard));
        Transform t = g.transform;
        // Fills the board's fields with name, unit, tower and rank texts and with the icon images.
        g.GetComponent<PlayerBoard>().Set("playerName", Make.Text("Name", t), "unitCounter", Make.Text("Units", t), "towerCounter", Make.Text("Towers", t),
            "counterLeaderboard", Make.Text("Rank", t), "playerImage", Make.Image("PlayerImage", t), "towerImage", Make.Image("TowerImage", t),
            "playerImageColor", Make.Image("PlayerColor", t), "towerImageColor", Make.Image("TowerColor", t), "allianceIcon", Make.Image("Alliance", t));
        return g;
    }

    #endregion
}
