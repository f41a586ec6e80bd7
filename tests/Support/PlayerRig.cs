using System;
using System.Collections.Generic;
using InControl;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A level scene for the player jobs, built as the scene would hold it: the systems (input, units,
/// bullets, effects, audio, missions, HUD), a camera, the ground (layer 28), the player root with
/// its characters as children, and enemies (layer 9).
/// </summary>
public static class PlayerRig
{
    public const int PlayerLayer = 8, EnemyLayer = 9, PowerUpLayer = 16, GroundLayer = 28;

    /// <summary>Prototypes hang under this inactive holder, so they are not live, as prefab assets.</summary>
    static GameObject assets;

    public static Transform Assets
    {
        get
        {
            if (!assets) { assets = new GameObject("Assets"); assets.SetActive(false); }
            return assets.transform;
        }
    }

    public static Camera Camera;

    /// <summary>Systems of a level scene, a camera above and behind the origin looking down, and the ground.</summary>
    public static void Scene()
    {
        new GameObject("PlayerInputsManager").AddComponent<PlayerInputsManager>();
        new GameObject("UnitManger").AddComponent<UnitManger>();
        new GameObject("AudioManager").AddComponent<AudioManager>();
        // A level always has a mission running; an empty list would count as a won stage.
        MissionSystem missions = new GameObject("MissionSystem").AddComponent<MissionSystem>();
        missions.missionList = new List<Mission> { new GameObject("Mission").AddComponent<Mission>() };
        Hud();

        EffectSystem effects = new GameObject("EffectSystem").AddComponent<EffectSystem>();
        effects.effectPoolList = new List<ObjectPool>();
        foreach (EffectType t in Enum.GetValues(typeof(EffectType)))
        {
            if (t == EffectType.NULL || t == EffectType.count) continue;
            GameObject proto = new GameObject(t.ToString());
            proto.transform.SetParent(Assets, false);
            proto.AddComponent<Effect>().effectType = t;
            proto.GetComponent<Effect>().lifeTime = 1f;
            effects.effectPoolList.Add(Pool(effects.transform, proto));
        }

        BulletSystem bullets = new GameObject("BulletSystem").AddComponent<BulletSystem>();
        bullets.bulletSystemList = new List<BulletSystemObject>();
        for (int i = 0; i < (int)BulletType.count; i++)
            bullets.bulletSystemList.Add(new BulletSystemObject((BulletType)i, null, null));

        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        Camera = cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0f, 10f, -6f);
        cam.transform.rotation = Quaternion.LookRotation(new Vector3(0f, -10f, 6f));

        GameObject ground = new GameObject("Ground");
        ground.layer = GroundLayer;
        ground.AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
        ground.transform.position = new Vector3(0f, -0.5f, 0f);
    }

    static ObjectPool Pool(Transform parent, GameObject proto)
    {
        GameObject go = new GameObject(proto.name + "Pool");
        go.transform.SetParent(parent, false);
        ObjectPool pool = go.AddComponent<ObjectPool>();
        pool.protoObj = proto;
        pool.poolList = new List<GameObject>();
        return pool;
    }

    static void Hud()
    {
        UI_Controller ui = new GameObject("UI_Controller").AddComponent<UI_Controller>();
        ui.uiCanvasRectTransform = new GameObject("Canvas").AddComponent<RectTransform>();
        ui.uiPickUpNotice = new GameObject("PickUpNotice").AddComponent<UI_PickUpNotice>();
        ui.uiPickUpNotice.rectTransform = ui.uiPickUpNotice.gameObject.AddComponent<RectTransform>();
        ui.uiPickUpNotice.uiText = new GameObject("Text").AddComponent<Text>();
        ui.uiPoint = new GameObject("Point").AddComponent<UI_Point>();
        ui.uiPoint.pointAnimator = ui.uiPoint.gameObject.AddComponent<Animator>();
        ui.uiPoint.pointCountAnimator = new GameObject("PointCount").AddComponent<Animator>();
        ui.uiMagicPieces = new GameObject("MagicPieces").AddComponent<UI_MagicPieces>();
        ui.uiMagicPieces.animatorList = new List<Animator>();
        for (int i = 0; i < 8; i++) ui.uiMagicPieces.animatorList.Add(new GameObject("Piece" + i).AddComponent<Animator>());
    }

    /// <summary>
    /// The bullet prototype of a type, pooled by BulletSystem: a sphere with a rigidbody that flies
    /// straight at speed (BulletAccelerate), no gravity, no stun or knockback.
    /// </summary>
    public static Bullet BulletProto(BulletType type, Bullet.BulletExplosiveType explosive, float speed = 20f, bool trigger = false)
    {
        GameObject proto = new GameObject(type.ToString());
        proto.transform.SetParent(Assets, false);
        SphereCollider col = proto.AddComponent<SphereCollider>();
        col.radius = 0.2f;
        col.isTrigger = trigger;
        Rigidbody rb = proto.AddComponent<Rigidbody>();
        rb.useGravity = false;
        Bullet b = proto.AddComponent<Bullet>();
        b.bulletType = type;
        b.explosiveType = explosive;
        b.hitEffect = new EffectType[0];
        b.hitSound = new AudioSource[0];
        b.stunTime = 0f;
        b.knockBackTime = 0f;
        if (speed > 0f) proto.AddComponent<BulletAccelerate>().speed = speed;
        if (speed > 0f) { proto.GetComponent<BulletAccelerate>().minSpeed = speed; proto.GetComponent<BulletAccelerate>().maxSpeed = speed; }
        BulletSystem.instance.bulletSystemList[(int)type] = new BulletSystemObject(type, Pool(BulletSystem.instance.transform, proto), proto);
        return b;
    }

    public static ObjectPool PoolOf(BulletType type) { return BulletSystem.instance.bulletSystemList[(int)type].objectPool; }

    /// <summary>
    /// The player root (layer 8) with its Unit, PlayerSystem, Power and action bar, and every
    /// character as a child in CharacterType order (PlayerMaterialManager indexes them so); each
    /// is equipped (weapon, bomb, melee) before the scene wakes, as a scene holds them.
    /// </summary>
    public static PlayerSystem Player(CharacterType main, CharacterType second, Action<GameObject, CharacterType> equip = null)
    {
        GameObject root = new GameObject("Player");
        root.SetActive(false);
        root.layer = PlayerLayer;
        root.AddComponent<CapsuleCollider>().center = new Vector3(0f, 1f, 0f);
        Rigidbody rb = root.AddComponent<Rigidbody>();
        rb.useGravity = false;
        Unit unit = root.AddComponent<Unit>();
        unit.unitType = UnitType.PLAYER;
        unit.unitForce = UnitForce.PLAYER;
        root.AddComponent<Power>();
        PlayerActionBar bar = root.AddComponent<PlayerActionBar>();
        bar.actionRecoverySpeed = 0.5f;
        PlayerSystem ps = root.AddComponent<PlayerSystem>();
        ps.currentChar = main;
        ps.secondChar = second;
        ps.CharacterList = new List<CharacterObject>();
        for (CharacterType t = 0; t < CharacterType.count; t++)
        {
            GameObject ch = new GameObject(t.ToString());
            ch.transform.SetParent(root.transform, false);
            UnitAttachPoints ap = ch.AddComponent<UnitAttachPoints>();
            ap.shootPoint = Point(ch, "ShootPoint", new Vector3(0f, 1f, 0.5f));
            ap.chest = Point(ch, "Chest", new Vector3(0f, 1f, 0f));
            ap.overhead = Point(ch, "Overhead", new Vector3(0f, 2f, 0f));
            ap.spine = ap.chest;
            ap.leftWeapon = Point(ch, "LeftWeapon", new Vector3(-0.4f, 1f, 0.2f));
            ap.rightWeapon = Point(ch, "RightWeapon", new Vector3(0.4f, 1f, 0.2f));
            ap.other = Point(ch, "Other", new Vector3(0.3f, 1f, 0.5f));
            (equip ?? Equip)(ch, t);
            CharacterSystem cs = ch.GetComponent<CharacterSystem>() ?? ch.AddComponent<CharacterSystem>();
            ps.CharacterList.Add(new CharacterObject(t, cs));
        }
        root.SetActive(true);
        return ps;
    }

    /// <summary>
    /// What a character prefab carries besides CharacterSystem: its weapon and bomb by type (Cirno,
    /// Byakuren, Marisa) and the melee every character has (UtsuhoMelee), with sounds and trails.
    /// </summary>
    public static void Equip(GameObject ch, CharacterType t)
    {
        switch (t)
        {
            case CharacterType.CIRNO:
                ch.AddComponent<CirnoWeapon>().shootSound = new AudioSource[0];
                ch.AddComponent<CirnoBomb>();
                break;
            case CharacterType.BYAKUREN:
                ch.AddComponent<ByakurenWeapon>().shootSound = new AudioSource[0];
                ch.AddComponent<ByakurenBomb>();
                break;
            case CharacterType.MARISA:
                MarisaWeapon w = ch.AddComponent<MarisaWeapon>();
                w.LaserBeamProto = LaserBeamProto();
                w.laserChargeAudio = w.laserFireAudio = w.laserHitAudio = Sound();
                ch.AddComponent<MarisaBomb>();
                break;
        }
        UtsuhoMelee melee = ch.AddComponent<UtsuhoMelee>();
        melee.hitEffect = new EffectType[0];
        melee.weaponTrail1 = new GameObject("Trail1").AddComponent<Xft.XWeaponTrail>();
        melee.weaponTrail1.transform.SetParent(ch.transform, false);
        melee.weaponTrail2 = new GameObject("Trail2").AddComponent<Xft.XWeaponTrail>();
        melee.weaponTrail2.transform.SetParent(ch.transform, false);
        melee.meleeSound = melee.hitSound = Sound();
    }

    /// <summary>An audio source kept with the prototypes, as a sound the inspector points at.</summary>
    public static AudioSource Sound()
    {
        GameObject go = new GameObject("Sound");
        go.transform.SetParent(Assets, false);
        return go.AddComponent<AudioSource>();
    }

    static GameObject LaserBeamProto()
    {
        GameObject go = new GameObject("LaserBeam");
        go.transform.SetParent(Assets, false);
        go.AddComponent<Animator>();
        UVAnimLineRenderer beam = go.AddComponent<UVAnimLineRenderer>();
        beam.startNode = new GameObject("Start").transform;
        beam.startNode.SetParent(go.transform, false);
        beam.endNode = new GameObject("End").transform;
        beam.endNode.SetParent(go.transform, false);
        return go;
    }

    static Transform Point(GameObject ch, string name, Vector3 local)
    {
        Transform t = new GameObject(name).transform;
        t.SetParent(ch.transform, false);
        t.localPosition = local;
        return t;
    }

    /// <summary>An enemy creep (layer 9) standing at pos, with a capsule collider and no shield.</summary>
    public static Unit Enemy(Vector3 pos, float hp = 100f)
    {
        GameObject go = new GameObject("Enemy");
        go.SetActive(false);
        go.layer = EnemyLayer;
        go.transform.position = pos;
        go.AddComponent<CapsuleCollider>().center = new Vector3(0f, 1f, 0f);
        Rigidbody rb = go.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        UnitAttachPoints ap = go.AddComponent<UnitAttachPoints>();
        ap.chest = Point(go, "Chest", new Vector3(0f, 1f, 0f));
        ap.overhead = Point(go, "Overhead", new Vector3(0f, 2f, 0f));
        ap.shootPoint = ap.chest;
        Unit u = go.AddComponent<Unit>();
        u.unitType = UnitType.STATIC;
        u.unitForce = UnitForce.CREEP;
        u.maxHp = hp;
        u.maxDp = 0f;
        go.SetActive(true);
        return u;
    }

    /// <summary>
    /// A power-up lying at pos (layer 16): trigger sphere, rigidbody, the light it glows with, and
    /// no launch (the stand-in physics has no ground contact to land it on).
    /// </summary>
    public static PowerUp Item(PowerUpType type, float value, Vector3 pos)
    {
        GameObject go = new GameObject(type.ToString());
        go.SetActive(false);
        go.layer = PowerUpLayer;
        go.transform.position = pos;
        go.AddComponent<SphereCollider>().isTrigger = true;
        go.AddComponent<Rigidbody>().useGravity = false;
        new GameObject("Light").AddComponent<Light>().transform.SetParent(go.transform, false);
        PowerUp pu = go.AddComponent<PowerUp>();
        pu.type = type;
        pu.value = value;
        pu.ySpeed = pu.randomYSpeed = pu.randomXZRadius = 0f;
        go.SetActive(true);
        return pu;
    }

    /// <summary>Where the mouse must be for the camera ray to meet the ground plane at world point p.</summary>
    public static Vector3 MouseAt(Vector3 p) { return Camera.WorldToScreenPoint(p); }
}
