// The host's part of the game (../DESIGN.md, "The start"): what Unity and the scenes would hold. It builds the
// objects, sets the fields the inspector would set, presses keys and steps the frame loop; every rule that decides
// an outcome is the game's own code.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Keeps the objects that later steps share across scenes: Menu fills storyButton and comic, Level
/// fills prefabs, player, enemy, missions, kill and level0, and Play and Report read them.
/// </summary>
static class Program
{
    /// <summary>
    /// Inactive root objects made by Make and waiting for Open, which activates them together and
    /// empties the list.
    /// </summary>
    static readonly List<GameObject> scene = new List<GameObject>();
    /// <summary>
    /// Inactive parent of the prefab objects; Level sets it before anything calls Prefab, which
    /// uses its transform.
    /// </summary>
    static GameObject prefabs;
    static Button storyButton;
    static UI_Level0Comic comic;
    static Unit player, enemy;
    static MissionSystem missions;
    static Mission_Kill kill;
    static Level0 level0;

    /// <summary>
    /// Sets the data folder and collision layers, adds the lasting managers, registers the scene
    /// builders, loads the menu, presses Story mode, clicks through the comic, and hands over to
    /// Play in whichever level has loaded.
    /// </summary>
    static void Main()
    {
        // Set first because the save and config paths below, and the managers that read them, are
        // built from this folder.
        Application.dataPath = "Data";
        // Both files are checked before the managers are added, so the report can tell a file read
        // back from one created during startup.
        bool hadSave = File.Exists(Path.Combine(Application.dataPath, "save.xml"));
        bool hadConfig = File.Exists(Path.Combine(Application.dataPath, "config.xml"));
        Console.WriteLine("data folder: " + Application.dataPath);

        // Project settings: bullets that hit only objects pass through units; a side's bullets pass through that side.
        for (int layer = 8; layer <= 11; layer++) Physics.IgnoreLayerCollision(Bullet.BulletHitOnlyObjectsLayer, layer);
        // Layers 8 and 9 are the ones Level gives the player and the enemy, so player bullets pass
        // through the player and creep bullets through the enemy.
        Physics.IgnoreLayerCollision(Bullet.BulletPlayerLayer, 8);
        Physics.IgnoreLayerCollision(Bullet.BulletCreepLayer, 9);

        // Outlives the scenes: PlayerInputsManager keeps its object (DontDestroyOnLoad); the AudioManager sits on it.
        GameObject managers = new GameObject("Managers");
        managers.AddComponent<PlayerInputsManager>();
        managers.AddComponent<AudioManager>().masterMixer = new AudioMixer();
        Console.WriteLine("save.xml " + (hadSave ? "read back" : "created") + ": level progress " + PlayerData.LevelProgress + ", points " + PlayerData.Point);
        Console.WriteLine("config.xml " + (hadConfig ? "read back (key bindings loaded)" : "created") + ": volumes " + PlayerData.masterVolume + "/" + PlayerData.bgmVolume + "/" + PlayerData.sfxVolume);

        // Build index 0 is Menu, so LoadScene(0) opens the menu; Register ties each scene name to
        // the method that builds its objects when it loads.
        SceneManager.buildScenes.AddRange(new[] { "Menu", "Level0", "Level1-1" });
        SceneManager.Register("Menu", Menu);
        // The number is passed to MissionSystem.nextLevel: 3 for the fortress, 2 for Level1-1.
        SceneManager.Register("Level0", () => Level(3));
        SceneManager.Register("Level1-1", () => Level(2));
        SceneManager.LoadScene(0);
        Console.WriteLine("scene loaded: " + SceneManager.GetActiveScene().name);
        Run(1);
        storyButton.onClick.Invoke();
        Console.WriteLine("Story mode pressed");
        // Waits up to 600 frames until either the comic shows or a level scene has replaced the
        // menu, whichever Story mode leads to.
        Run(600, () => comic.isShow || SceneManager.GetActiveScene().name != "Menu");
        // At progress 1 Story mode opens the intro comic: read each caption, then press Fire.
        for (string caption = ""; Time.time < 60f; )
        {
            // Between presses this waits up to 60 frames, stopping early once the scene leaves the
            // menu; the loop as a whole stops at 60 seconds of game time.
            Run(60, () => SceneManager.GetActiveScene().name != "Menu");
            if (SceneManager.GetActiveScene().name != "Menu") break;
            // The assignment inside the string updates caption, so each caption is printed once;
            // caption starts empty so the first one always prints.
            if (comic.comicViewText.text != caption) Console.WriteLine($"t={Time.time:0.0}s comic: {caption = comic.comicViewText.text}");
            // The button is held for exactly one frame, then released, so each pass counts as a
            // single press.
            Input.SetMouseButton(0, true);
            Run(1);
            Input.SetMouseButton(0, false);
        }
        Play();
    }

    // --- what the player does -------------------------------------------------------------------------------

    static void Play()
    {
        PlayerSystem ps = PlayerSystem.instance;
        // level0 is only set when the fortress scene was built.
        if (level0) Console.WriteLine($"Level0 kept level group {level0.levelGroup[0].name} and paused the units");
        Console.WriteLine($"team {ps.currentChar} + {ps.secondChar}, bombs {ps.currentBomb}");
        Report();
        // The player's HP and DP are tracked as one sum so a hit that only lowers the shield still
        // shows as a drop.
        float fireUntil = 0f, lastPlayer = Health(player), lastEnemy = enemy.GetHp();
        string lastMission = Mission();
        int bombFrames = 0, presses = 0, lastBombs = ps.currentBomb, lastPause = UnitManger.instance.pauseCount;
        // Stops at 60 seconds, when the mission state leaves RUN, or when the player object has
        // been destroyed.
        while (Time.time < 60f && missions.gameState == GameState.RUN && player)
        {
            // Walk up to the enemy, point the mouse at it, hold fire for a second, then throw bombs (hold G, let go).
            Vector3 toEnemy = enemy ? enemy.transform.position - player.transform.position : Vector3.zero;
            // Beyond 6 units the player walks; within it the player stops and attacks.
            bool far = toEnemy.magnitude > 6f;
            // Each axis has a 0.5 dead zone: for toEnemy = (0.3, 0, 10) only W is held, since x is
            // inside the zone.
            Input.SetKey(KeyCode.W, far && toEnemy.z > 0.5f);
            Input.SetKey(KeyCode.S, far && toEnemy.z < -0.5f);
            Input.SetKey(KeyCode.D, far && toEnemy.x > 0.5f);
            Input.SetKey(KeyCode.A, far && toEnemy.x < -0.5f);
            if (enemy) Input.mousePosition = Camera.main.WorldToScreenPoint(enemy.transform.position);
            // fireUntil is never reset, so fire is held only once, for one second from the first
            // time the player gets in range.
            if (!far && enemy && fireUntil == 0f)
            {
                fireUntil = Time.time + 1f;
                Console.WriteLine($"t={Time.time:0.0}s fire held at the enemy, Tenshi's ammo {Ammo()}");
            }
            // Before the first approach fireUntil is 0, so the button stays released.
            Input.SetMouseButton(0, Time.time < fireUntil);
            // A throw starts only after the fire second ends, when no throw is running and bombs
            // remain; it repeats until the bombs or the enemy are gone.
            if (fireUntil > 0f && Time.time >= fireUntil && bombFrames == 0 && enemy && ps.currentBomb > 0)
            {
                // The post-increment makes this print only on the first throw.
                if (presses++ == 0) Console.WriteLine($"t={Time.time:0.0}s fire let go: Tenshi's ammo {Ammo()}, fire enabled: {ps.enableFire} (Level0 turns it off)");
                bombFrames = 90;
            }
            // From 90 the pre-decrement gives 89 down to 0: G is held while the value is 81 to 89
            // (9 frames) and released for the other 81, and only at 0 may the next throw begin.
            if (bombFrames > 0) Input.SetKey(KeyCode.G, --bombFrames > 80);
            Run(1);
            // Compared after the frame has run, so a throw counted this frame is reported at once.
            if (ps.currentBomb < lastBombs) { Console.WriteLine($"t={Time.time:0.0}s bomb thrown, {ps.currentBomb} left"); lastBombs = ps.currentBomb; }
            // Changes under half a point are not reported as hits.
            if (Health(player) < lastPlayer - 0.5f) Console.WriteLine($"t={Time.time:0.0}s player hit: HP {player.GetHp():0}, DP {player.GetDp():0}");
            if (enemy && enemy.GetHp() < lastEnemy - 0.5f) Console.WriteLine($"t={Time.time:0.0}s enemy hit: HP {enemy.GetHp():0}/{enemy.maxHp:0}");
            // Prints once, because lastEnemy is set to 0 below once the enemy is gone.
            if (!enemy && lastEnemy > 0f) Console.WriteLine($"t={Time.time:0.0}s enemy killed");
            if (UnitManger.instance.pauseCount != lastPause) Console.WriteLine($"t={Time.time:0.0}s units " + (UnitManger.instance.pauseCount > 0 ? "paused" : "let go"));
            if (Mission() != lastMission) Console.WriteLine($"t={Time.time:0.0}s mission: {Mission()}");
            // All trackers are refreshed only after every check, so each check compares against
            // the previous frame.
            lastPlayer = Health(player); lastEnemy = enemy ? enemy.GetHp() : 0f; lastMission = Mission(); lastPause = UnitManger.instance.pauseCount;
        }
        Report();
        if (missions.gameState == GameState.WIN)
            Console.WriteLine($"GameClear wrote save.xml: level progress {SaveLoad.GetLevelProgress()}, points {SaveLoad.GetPoint()}; the menu opens next in state {PlayerData.menuState}");
        else
            Console.WriteLine("not won: " + (player ? "frame limit reached" : "the player died"));
    }

    /// <summary>
    /// Shield plus health, so damage absorbed by DP counts the same as damage to HP.
    /// </summary>
    static float Health(Unit unit) { return unit.GetHp() + unit.GetDp(); }
    static float Ammo() { return PlayerSystem.instance.GetCurrCharacter().thisWeapon.CurrentAmmo; }
    static string Mission() { return $"{missions.missionPtr} of {missions.missionList.Count} done (kill {kill.extraMessage}), {missions.gameState}"; }

    static void Report()
    {
        Console.WriteLine($"t={Time.time:0.0}s player HP {player.GetHp():0}/{player.maxHp:0} DP {player.GetDp():0}/{player.maxDp:0} | enemy "
            + (enemy ? $"HP {enemy.GetHp():0}/{enemy.maxHp:0}" : "gone") + " | mission " + Mission());
    }

    /// <summary>
    /// Steps at most frames frames, testing until before each one, so it returns without stepping
    /// if the condition already holds; it also prints script errors and scene changes as they
    /// happen.
    /// </summary>
    static void Run(int frames, Func<bool> until = null)
    {
        // Taken once before the loop so each later scene change is printed once.
        string sceneName = SceneManager.GetActiveScene().name;
        for (int i = 0; i < frames && (until == null || !until()); i++)
        {
            FrameLoop.Step();
            // Only the first two lines of the exception text are printed; clearing it keeps the
            // same error from printing again next frame.
            if (FrameLoop.LastException != null) { Console.WriteLine("script error: " + string.Join(" ", FrameLoop.LastException.ToString().Split('\n', 3), 0, 2)); FrameLoop.LastException = null; }
            if (SceneManager.GetActiveScene().name != sceneName)
            {
                sceneName = SceneManager.GetActiveScene().name;
                Console.WriteLine($"t={Time.time:0.0}s scene loaded: {sceneName}");
            }
        }
    }

    // --- the menu scene -------------------------------------------------------------------------------------

    static void Menu()
    {
        UI_LoadingScreenPanel loading = Panel<UI_LoadingScreenPanel>("LoadingScreen");
        loading.text = Make<Text>("Text", loading.transform);
        StageLevelManager stages = Make<StageLevelManager>("StageLevelManager");
        stages.loadingPanel = loading;
        stages.levelList = new List<LevelInfo> { new LevelInfo { sceneName = "Level1-1" }, new LevelInfo { sceneName = "Level1-2" } };
        UI_Map map = Make<UI_Map>("Map");
        map.buttons = new List<Button> { Make<Button>("Level1", map.transform), Make<Button>("Level2", map.transform) };
        MenuSceneInitial initial = Make<MenuSceneInitial>("MenuSceneInitial");
        initial.map = map;
        initial.worldMap = Panel<UI_WorldMapPanel>("WorldMap");
        initial.gameLogo = Panel<UI_GameLogo>("GameLogo");
        initial.mainPanel = Panel<UI_MainPanel>("MainPanel");
        initial.extraElement = Panel<UI_ExtraElements>("ExtraElements");
        initial.creditPanel = Panel<UI_CreditPanel>("Credit");
        // Kept in a field so Main can invoke its click.
        storyButton = Make<Button>("StoryMode", initial.mainPanel.transform);
        UI_StoryModeButton story = storyButton.gameObject.AddComponent<UI_StoryModeButton>();
        story.loadingPanel = loading;

        // The intro comic; its pictures are blank placeholders.
        comic = Make<UI_Level0Comic>("Comic");
        comic.thisCanvasGroup = comic.gameObject.AddComponent<CanvasGroup>();
        comic.blackPanel = Make<Image>("Black", comic.transform);
        comic.whitePanel = Make<Image>("White", comic.transform);
        comic.comicPanel = Make<CanvasGroup>("Panel", comic.transform);
        comic.comicView = Make<Image>("View", comic.comicPanel.transform);
        comic.comicViewText = Make<Text>("Caption", comic.comicPanel.transform);
        // A 1x1 blank sprite, made fresh for each page.
        Sprite Blank() => Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
        // Two pages with three captions in all, so the comic needs several Fire presses before it
        // finishes.
        comic.comicPackArray = new[]
        {
            new UI_Level0Comic.ComicPack { sprite = Blank(), texts = new[] { "page 1, caption 1", "page 1, caption 2" } },
            new UI_Level0Comic.ComicPack { sprite = Blank(), texts = new[] { "page 2, caption 1" } },
        };
        comic.loadingPanel = loading;
        story.comic = comic;
        Open();
    }

    // --- the level scenes: "Level0" (the fortress, with its Level0 script) and "Level1-1" ----------------------

    static void Level(int nextLevel)
    {
        prefabs = new GameObject("Prefabs");   // stays inactive: its children are prefabs, Instantiate makes live copies
        prefabs.SetActive(false);
        BoxCollider ground = Make<BoxCollider>("Ground");
        ground.gameObject.layer = 28;
        // A 200x200 slab one unit thick, centred half a unit down, so its top face lies at y = 0.
        ground.size = new Vector3(200f, 1f, 200f);
        ground.center = new Vector3(0f, -0.5f, 0f);
        Make<UnitManger>("UnitManger");
        Make<UI_DataGetter>("UI_DataGetter");

        // The bullet pool holds what this run uses: Tenshi's bomb (a keystone that bursts where it lands); every effect has a pool.
        BulletSystem bullets = Make<BulletSystem>("BulletSystem");
        bullets.bulletSystemList = new List<BulletSystemObject>();
        // Every bullet type gets an entry in type order; only the keystone has a pool, the rest
        // get null pool and prototype.
        for (BulletType t = 0; t < BulletType.count; t++)
        {
            ObjectPool pool = t == BulletType.BulletTenshiKeyStone ? Pool(bullets.transform, KeystonePrefab()) : null;
            bullets.bulletSystemList.Add(new BulletSystemObject(t, pool, pool ? pool.protoObj : null));
        }
        EffectSystem effects = Make<EffectSystem>("EffectSystem");
        effects.effectPoolList = new List<ObjectPool>();
        // Starts after NULL and ends before count, so every real effect type gets its own pool.
        for (EffectType t = EffectType.NULL + 1; t < EffectType.count; t++)
            if (!t.ToString().StartsWith("_")) effects.effectPoolList.Add(Pool(effects.transform, EffectPrefab(t)));   // '_' names are spare slots

        Camera camera = Make<Camera>("Main Camera");
        camera.gameObject.tag = "MainCamera";
        CameraSystem follow = camera.gameObject.AddComponent<CameraSystem>();
        UI_Controller hud = Hud();

        player = Make<Unit>("Player");
        // Layer 8, the layer creep bullets ignore in Main.
        player.gameObject.layer = 8;
        player.unitType = UnitType.PLAYER;
        player.unitForce = UnitForce.PLAYER;
        Body(player, false);
        PlayerSystem ps = player.gameObject.AddComponent<PlayerSystem>();
        foreach (Type t in new[] { typeof(PlayerActionBar), typeof(Power), typeof(DropItemWhenHit), typeof(DropItemByTime), typeof(DropBombByTime) }) player.gameObject.AddComponent(t);
        // The player holds every character in CharacterType order (PlayerMaterialManager, the Kogasa upgrades); the team is two of them.
        Type[][] kit = { new[] { typeof(ReimuWeapon) }, new[] { typeof(MarisaWeapon) }, new[] { typeof(TenshiWeapon), typeof(TenshiBomb) }, new Type[0],
            new[] { typeof(CirnoWeapon), typeof(CirnoBomb) }, new[] { typeof(RemiliaWeapon) }, new[] { typeof(MystiaWeapon) }, new[] { typeof(ReisenWeapon) }, new[] { typeof(UtsuhoWeapon) } };
        // kit is indexed by the character's number, so its rows must follow CharacterType order
        // and there must be one per type; the empty row gives that character no weapon or bomb.
        for (CharacterType c = 0; c < CharacterType.count; c++)
        {
            CharacterSystem character = Make<CharacterSystem>(c.ToString(), player.transform);
            foreach (Type t in kit[(int)c]) character.gameObject.AddComponent(t);
            Points(character.GetComponent<UnitAttachPoints>());
            ps.CharacterList.Add(new CharacterObject(c, character));
        }
        follow.target = player.transform;

        enemy = Make<Unit>("Enemy");
        // Starts 14 units ahead along z, so the player must walk toward it before coming within
        // Play's 6-unit range.
        enemy.transform.position = new Vector3(0f, 0f, 14f);
        enemy.gameObject.layer = 9;
        enemy.unitType = UnitType.AI;
        enemy.unitForce = UnitForce.CREEP;
        enemy.maxHp = 100f;
        // With no shield every hit on the enemy goes straight to HP.
        enemy.maxDp = 0f;
        AIAgent agent = enemy.gameObject.AddComponent<AIAgent>();
        agent.aiType = AiType.Normal;
        agent.minimalChaseRange = 0.5f;   // a melee creep closes in
        Body(enemy, true);
        Points(enemy.GetComponent<UnitAttachPoints>());
        enemy.gameObject.AddComponent<SkillSet>();
        NormalAttack attack = enemy.gameObject.AddComponent<NormalAttack>();
        attack.attackType = AttackType.Instant;
        attack.damageType = DamageType.Melee;
        attack.cooldown = 1f;
        // The attack takes 0.4 seconds to wind up and 0.4 to recover, with a 1-second cooldown.
        attack.attackPrecastTime = attack.attackBackswingTime = 0.4f;
        attack.attackPossibleRange = 1f;
        attack.attackDamageRange = 1.5f;
        attack.attackStopRange = 2.5f;
        enemy.gameObject.AddComponent<UI_MiniMapMark>().miniMapMark = Prefab<Image>("MiniMapMark").gameObject;

        missions = Make<MissionSystem>("MissionSystem");
        missions.nextLevel = nextLevel;
        kill = Make<Mission_Kill>("Kill", missions.transform);
        kill.missionName = "Kill the enemy";
        // The enemy is the only target, so killing it is what this mission checks.
        kill.targetList = new List<GameObject> { enemy.gameObject };
        missions.missionList = new List<Mission> { kill };

        LevelInitialization init = Make<LevelInitialization>("LevelInitialization");
        init.startBombNumber = 3;
        // Level1-1 stops here without the fortress objects.
        if (SceneManager.GetActiveScene().name != "Level0")
        {
            Open();
            return;
        }
        level0 = Make<Level0>("Level0");
        level0.playerStartPos = new GameObject("PlayerStartPos").transform;
        level0.playerStartPos.SetParent(level0.transform);
        // Three inactive groups under Level0, which its script can switch on.
        for (int i = 0; i < 3; i++)
        {
            GameObject group = new GameObject("Group" + i);
            group.transform.SetParent(level0.transform);
            group.SetActive(false);
            level0.levelGroup.Add(group);
        }
        Open();
    }

    // The HUD panels Level0 and the enemy's minimap mark reach through UI_Controller.
    static UI_Controller Hud()
    {
        UI_Controller hud = Make<UI_Controller>("HUD");
        hud.uiChar = Make<UI_Char>("Char", hud.transform);
        hud.uiChar.gameObject.AddComponent<CanvasGroup>();
        hud.uiChar.secondIcon = Make<Image>("SecondIcon", hud.uiChar.transform);
        hud.uiChar.secondCountText = Make<Text>("SecondCount", hud.uiChar.transform);
        hud.uiMiniMap = Make<UI_MiniMap>("MiniMap", hud.transform);
        hud.uiMiniMap.mapFrame = hud.uiMiniMap.gameObject.AddComponent<RectTransform>();
        hud.uiMiniMap.MiniMapRotate = Make<RectTransform>("Rotate", hud.uiMiniMap.transform);
        hud.uiMiniMap.miniMap = Make<Image>("Map", hud.uiMiniMap.MiniMapRotate);
        hud.uiMiniMap.playerIcon = Make<Image>("PlayerIcon", hud.uiMiniMap.transform);
        hud.uiBomb = Make<UI_Bomb>("Bomb", hud.transform);
        hud.uiBomb.gameObject.AddComponent<CanvasGroup>();
        hud.uiBomb.bombCount = Make<Text>("Count", hud.uiBomb.transform);
        hud.uiMagicPieces = Make<UI_MagicPieces>("MagicPieces", hud.transform);
        hud.uiMagicPieces.gameObject.AddComponent<CanvasGroup>();
        hud.uiMission = Make<UI_Mission>("Mission", hud.transform);
        hud.uiMission.missionObj = Make<RectTransform>("Panel", hud.uiMission.transform).gameObject;
        hud.uiMission.title = Make<Text>("Title", hud.uiMission.missionObj.transform);
        hud.uiMission.missionText = Make<Text>("Text", hud.uiMission.missionObj.transform);
        hud.uiMission.extraText = Make<Text>("Extra", hud.uiMission.missionObj.transform);
        return hud;
    }

    // --- building blocks ------------------------------------------------------------------------------------

    // A scene object: roots stay inactive until Open, so every component is in place before any Awake, as in Unity.
    static T Make<T>(string name, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the child's local position at zero under its parent.
        if (parent != null) go.transform.SetParent(parent, false);
        else { go.SetActive(false); scene.Add(go); }
        return go.AddComponent<T>();
    }

    static T Panel<T>(string name) where T : Component
    {
        T panel = Make<T>(name);
        panel.gameObject.AddComponent<Animator>();
        panel.gameObject.AddComponent<CanvasGroup>();
        return panel;
    }

    /// <summary>
    /// Requires Level to have created prefabs first.
    /// </summary>
    static T Prefab<T>(string name) where T : Component { return Make<T>(name, prefabs.transform); }

    static void Open()
    {
        // Walks a copy, so the list can change while the newly active objects wake.
        foreach (GameObject go in scene.ToArray()) go.SetActive(true);
        scene.Clear();
    }

    static void Body(Unit unit, bool kinematic)
    {
        // An existing Rigidbody on the unit is reused rather than doubled.
        Rigidbody body = unit.GetComponent<Rigidbody>() ?? unit.gameObject.AddComponent<Rigidbody>();
        body.useGravity = false;   // no collision response here: Unit.KeepOnGround holds units on the ground
        body.isKinematic = kinematic;
        // The capsule is raised one unit so its centre sits above the unit's feet at the origin.
        unit.gameObject.AddComponent<CapsuleCollider>().center = new Vector3(0f, 1f, 0f);
    }

    static void Points(UnitAttachPoints points)
    {
        // Each point sits half a unit in front of the unit at the given height.
        Transform Point(string name, float height)
        {
            Transform t = new GameObject(name).transform;
            t.SetParent(points.transform, false);
            t.localPosition = new Vector3(0f, height, 0.5f);
            return t;
        }
        points.shootPoint = Point("shootPoint", 1.2f);
        points.overhead = Point("overhead", 2.2f);
        points.chest = Point("chest", 1.2f);
        points.spine = Point("spine", 1f);
        points.leftWeapon = Point("leftWeapon", 1f);
        points.rightWeapon = Point("rightWeapon", 1f);
        points.other = Point("other", 1.5f);
    }

    static ObjectPool Pool(Transform parent, GameObject proto)
    {
        ObjectPool pool = Make<ObjectPool>(proto.name + "Pool", parent);
        pool.protoObj = proto;
        // Five copies are made up front, and the pool grows five at a time when empty.
        pool.preLoadNumber = 5;
        pool.extendNumber = 5;
        return pool;
    }

    static GameObject KeystonePrefab()
    {
        Bullet bullet = Prefab<Bullet>("BulletTenshiKeyStone");
        bullet.bulletType = BulletType.BulletTenshiKeyStone;
        // An explosive keystone hurts everything within 3 units of where it bursts and lasts at
        // most 3 seconds.
        bullet.explosiveType = Bullet.BulletExplosiveType.Explosive;
        bullet.damageRadius = 3f;
        bullet.lifeTime = 3f;
        bullet.hitEffect = new[] { EffectType.HitLarge };
        bullet.gameObject.AddComponent<SphereCollider>().radius = 0.3f;
        bullet.gameObject.AddComponent<Rigidbody>();
        return bullet.gameObject;
    }

    static GameObject EffectPrefab(EffectType type)
    {
        Effect effect = Prefab<Effect>(type.ToString());
        effect.effectType = type;
        // Each effect lasts half a second.
        effect.lifeTime = 0.5f;
        return effect.gameObject;
    }
}
