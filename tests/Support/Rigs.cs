using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The objects a level scene holds, built the way the scene holds them: the game's own components,
/// the fields the inspector sets, then activated so Awake/OnEnable run with everything in place.
/// Call Systems() first (Unit.Awake registers with UnitManger).
/// </summary>
public static class Rigs
{
    // The layers the game's code tests for.
    public const int PlayerLayer = 8, CreepLayer = 9, NeutralLayer = 10, PowerUpLayer = 16, GroundLayer = 28;

    /// <summary>
    /// The level's managers: unit registry, bullet pools (one per BulletType, indexed by its value),
    /// effect pools (one per named EffectType), the main camera with CameraSystem, the input manager, and
    /// the project's layer collision matrix.
    /// </summary>
    public static void Systems()
    {
        LayerMatrix();

        GameObject systems = Inactive("Systems");
        systems.AddComponent<UnitManger>();
        systems.AddComponent<PlayerInputsManager>();

        GameObject bullets = new GameObject("BulletSystem");
        bullets.transform.SetParent(systems.transform, false);
        BulletSystem bulletSystem = bullets.AddComponent<BulletSystem>();
        bulletSystem.bulletSystemList = new List<BulletSystemObject>();
        for (BulletType t = 0; t < BulletType.count; t++)
        {
            GameObject proto = Prefab(t.ToString(), typeof(SphereCollider), typeof(Rigidbody), typeof(Bullet));
            proto.GetComponent<SphereCollider>().radius = 0.2f;
            proto.GetComponent<Rigidbody>().useGravity = false;
            proto.GetComponent<Bullet>().bulletType = t;
            bulletSystem.bulletSystemList.Add(new BulletSystemObject(t, Pool(bullets, proto), proto));
        }

        GameObject effects = new GameObject("EffectSystem");
        effects.transform.SetParent(systems.transform, false);
        EffectSystem effectSystem = effects.AddComponent<EffectSystem>();
        effectSystem.effectPoolList = new List<ObjectPool>();
        for (EffectType t = EffectType.NULL + 1; t < EffectType.count; t++)
        {
            // Names starting with '_' are the enum's spare slots, with no effect behind them.
            if (t.ToString().StartsWith("_")) continue;
            GameObject proto = Prefab(t.ToString(), typeof(Effect));
            proto.GetComponent<Effect>().effectType = t;
            // The ice block of the freeze effect shatters through its own script.
            if (t == EffectType.Freezed) proto.AddComponent<FreezedEffect>();
            effectSystem.effectPoolList.Add(Pool(effects, proto));
        }

        GameObject cam = new GameObject("Main Camera", typeof(Camera));
        cam.transform.SetParent(systems.transform, false);
        cam.tag = "MainCamera";
        CameraSystem cameraSystem = cam.AddComponent<CameraSystem>();
        cam.transform.rotation = Quaternion.Euler(cameraSystem.angleWithGround, 0f, 0f);
        cam.transform.position = cam.transform.rotation * Vector3.forward * -cameraSystem.distanceToTarget;

        systems.SetActive(true);
    }

    /// <summary>
    /// The player root: Unit (PLAYER, layer 8) with collider and rigidbody, PlayerSystem, Power,
    /// PlayerActionBar, PlayerDeath, and every character as a child in CharacterType order (the
    /// list is indexed by type, and companions swap in from it), each with CharacterSystem, attach
    /// points and its weapon and bomb. Only main is shown; the camera follows the player.
    /// </summary>
    public static PlayerSystem Player(Vector3 position = default(Vector3), CharacterType main = CharacterType.CIRNO, CharacterType second = CharacterType.MARISA)
    {
        GameObject root = Inactive("Player");
        root.layer = PlayerLayer;
        root.transform.position = position;
        CapsuleCollider col = root.AddComponent<CapsuleCollider>();
        col.center = new Vector3(0f, 1f, 0f);
        Rigidbody rb = root.AddComponent<Rigidbody>();
        // The stand-in physics has no contact response, so the player stands on flat ground by
        // keeping its height.
        rb.useGravity = false;
        Unit unit = root.AddComponent<Unit>();
        unit.unitType = UnitType.PLAYER;
        unit.unitForce = UnitForce.PLAYER;
        root.AddComponent<Power>();
        root.AddComponent<PlayerActionBar>().actionRecoverySpeed = 0.5f;
        PlayerSystem player = root.AddComponent<PlayerSystem>();
        player.currentChar = main;
        player.secondChar = second;
        root.AddComponent<PlayerDeath>();

        for (CharacterType t = 0; t < CharacterType.count; t++)
        {
            GameObject ch = new GameObject(t.ToString());
            ch.layer = PlayerLayer;
            ch.transform.SetParent(root.transform, false);
            CharacterSystem cs = ch.AddComponent<CharacterSystem>();
            AttachPoints(ch.GetComponent<UnitAttachPoints>());
            foreach (Type part in CharacterParts(t)) ch.AddComponent(part);
            UtsuhoMelee melee = ch.GetComponent<UtsuhoMelee>();
            if (melee != null)
            {
                melee.weaponTrail1 = Child<Xft.XWeaponTrail>(ch.transform, "Trail1");
                melee.weaponTrail2 = Child<Xft.XWeaponTrail>(ch.transform, "Trail2");
            }
            player.CharacterList.Add(new CharacterObject(t, cs));
        }

        root.SetActive(true);
        if (CameraSystem.instance) CameraSystem.instance.target = root.transform;
        return player;
    }

    /// <summary>
    /// A creep as a level places it: Unit (CREEP, layer 9) with collider, rigidbody, NavMeshAgent,
    /// Animator, AIAgent of aiType and a SkillSet holding one melee NormalAttack (skill 0), plus
    /// the extra parts given (e.g. UnitDeath, ItemDrop; their fields may be set before the next frame).
    /// </summary>
    public static AIAgent Enemy(Vector3 position, AiType aiType = AiType.Normal, params Type[] parts)
    {
        GameObject go = Inactive("Enemy");
        go.layer = CreepLayer;
        go.transform.position = position;
        CapsuleCollider col = go.AddComponent<CapsuleCollider>();
        col.center = new Vector3(0f, 1f, 0f);
        go.AddComponent<Rigidbody>().useGravity = false;
        Unit unit = go.AddComponent<Unit>();
        unit.unitType = UnitType.AI;
        unit.unitForce = UnitForce.CREEP;
        AttachPoints(go.GetComponent<UnitAttachPoints>());
        go.AddComponent<NavMeshAgent>();
        go.AddComponent<Animator>();
        AIAgent agent = go.AddComponent<AIAgent>();
        agent.aiType = aiType;
        go.AddComponent<SkillSet>();
        NormalAttack attack = go.AddComponent<NormalAttack>();
        attack.attackType = AttackType.Instant;
        attack.damageType = DamageType.Melee;
        attack.cooldown = 1f;
        attack.attackPrecastTime = 0.3f;
        attack.attackBackswingTime = 0.5f;
        attack.attackPossibleRange = 1.5f;
        attack.attackDamageRange = 2f;
        attack.attackStopRange = 3f;
        foreach (Type part in parts) go.AddComponent(part);
        go.SetActive(true);
        return agent;
    }

    static GameObject holder;

    /// <summary>
    /// A prefab: an active object kept under an inactive holder, so it runs nothing itself while
    /// Instantiate's copies come out active, as copies of a prefab asset do. Scene loads keep it.
    /// </summary>
    public static GameObject Prefab(string name, params Type[] components)
    {
        if (holder == null)
        {
            holder = new GameObject("Prefabs");
            holder.SetActive(false);
            UnityEngine.Object.DontDestroyOnLoad(holder);
        }
        GameObject go = new GameObject(name);
        go.transform.SetParent(holder.transform, false);
        foreach (Type c in components) go.AddComponent(c);
        return go;
    }

    /// <summary>
    /// A power-up prefab: trigger collider on the power-up layer, rigidbody, a light, PowerUp.
    /// </summary>
    public static GameObject PowerUpPrefab(PowerUpType type, float value = 1f)
    {
        GameObject go = Prefab(type.ToString(), typeof(SphereCollider), typeof(Rigidbody), typeof(PowerUp));
        go.layer = PowerUpLayer;
        go.GetComponent<SphereCollider>().isTrigger = true;
        PowerUp pu = go.GetComponent<PowerUp>();
        pu.type = type;
        pu.value = value;
        Child<Light>(go.transform, "Light");
        return go;
    }

    // The character's own weapon, bomb and melee scripts, as far as the game has them.
    static IEnumerable<Type> CharacterParts(CharacterType t)
    {
        switch (t)
        {
            case CharacterType.REIMU: return new[] { typeof(ReimuWeapon), typeof(ReimuBomb) };
            case CharacterType.MARISA: return new[] { typeof(MarisaWeapon), typeof(MarisaBomb) };
            case CharacterType.TENSHI: return new[] { typeof(TenshiWeapon), typeof(TenshiBomb) };
            case CharacterType.BYAKUREN: return new[] { typeof(ByakurenWeapon), typeof(ByakurenBomb) };
            case CharacterType.CIRNO: return new[] { typeof(CirnoWeapon), typeof(CirnoBomb) };
            case CharacterType.REMILIA: return new[] { typeof(RemiliaWeapon), typeof(RemiliaBomb) };
            case CharacterType.MYSTIA: return new[] { typeof(MystiaWeapon), typeof(MystiaBomb) };
            case CharacterType.REISEN: return new[] { typeof(ReisenWeapon), typeof(ReisenBomb) };
            case CharacterType.UTSUHO: return new[] { typeof(UtsuhoWeapon), typeof(UtsuhoBomb), typeof(UtsuhoMelee) };
            default: return new Type[0];
        }
    }

    static void AttachPoints(UnitAttachPoints ap)
    {
        Transform t = ap.transform;
        ap.shootPoint = Child(t, "ShootPoint", new Vector3(0f, 1f, 0.6f));
        ap.overhead = Child(t, "Overhead", new Vector3(0f, 2.2f, 0f));
        ap.chest = Child(t, "Chest", new Vector3(0f, 1.3f, 0f));
        ap.spine = Child(t, "Spine", new Vector3(0f, 1f, 0f));
        ap.leftWeapon = Child(t, "LeftWeapon", new Vector3(-0.4f, 1f, 0.3f));
        ap.rightWeapon = Child(t, "RightWeapon", new Vector3(0.4f, 1f, 0.3f));
        ap.other = Child(t, "Other", Vector3.zero);
    }

    static Transform Child(Transform parent, string name, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go.transform;
    }

    static T Child<T>(Transform parent, string name) where T : Component
    {
        return Child(parent, name, Vector3.zero).gameObject.AddComponent<T>();
    }

    // The pools sit side by side on their system's object, which keeps the copies they make.
    static ObjectPool Pool(GameObject host, GameObject proto)
    {
        ObjectPool pool = host.AddComponent<ObjectPool>();
        pool.protoObj = proto;
        pool.poolList = new List<GameObject>();
        return pool;
    }

    static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Bullets fly on a layer of their owner's side and pass through that side's friends (those
    /// Unit.IsEnemy does not count as enemies); object-only bullets pass through every unit;
    /// bullets pass through each other.
    /// </summary>
    static void LayerMatrix()
    {
        for (int a = 0; a < 32; a++)
            for (int b = 0; b < 32; b++)
                Physics.IgnoreLayerCollision(a, b, false);
        int[] bulletLayers = { Bullet.BulletPlayerLayer, Bullet.BulletCreepLayer, Bullet.BulletNeutralLayer, Bullet.BulletHitOnlyObjectsLayer, Bullet.BulletCrazy };
        foreach (int a in bulletLayers)
            foreach (int b in bulletLayers)
                Physics.IgnoreLayerCollision(a, b);
        Physics.IgnoreLayerCollision(Bullet.BulletPlayerLayer, PlayerLayer);
        Physics.IgnoreLayerCollision(Bullet.BulletPlayerLayer, NeutralLayer);
        Physics.IgnoreLayerCollision(Bullet.BulletCreepLayer, CreepLayer);
        Physics.IgnoreLayerCollision(Bullet.BulletNeutralLayer, PlayerLayer);
        Physics.IgnoreLayerCollision(Bullet.BulletNeutralLayer, NeutralLayer);
        for (int unitLayer = 8; unitLayer <= 11; unitLayer++)
            Physics.IgnoreLayerCollision(Bullet.BulletHitOnlyObjectsLayer, unitLayer);
    }
}
