using System;
using UnityEngine;

/// <summary>
/// Enemy units for the AI, skill and bomber tests, on top of Rigs: a creep whose AI fields and
/// skills are set before it wakes, as its prefab's inspector holds them (the agent builds its trees
/// from those values in Awake), and the sounds, trails and bullet prefabs the skills are given.
/// </summary>
public static class AIRig
{
    /// <summary>
    /// A creep (CREEP, layer 9) with collider, rigidbody, NavMeshAgent, Animator, Unit with attach
    /// points, AIAgent of aiType that chases to 1 unit, and SkillSet; setup adds its skills and sets
    /// fields before activation.
    /// </summary>
    public static AIAgent Creep(Vector3 position, AiType aiType = AiType.Normal, Action<GameObject> setup = null)
    {
        GameObject go = new GameObject("Creep");
        go.SetActive(false);
        return Build(go, position, aiType, setup);
    }

    /// <summary>The same creep as a prefab (for SummonUnits): dormant until copied.</summary>
    public static GameObject CreepPrefab(Action<GameObject> setup = null)
    {
        return Build(Rigs.Prefab("CreepPrefab"), Vector3.zero, AiType.Normal, setup).gameObject;
    }

    /// <summary>
    /// Rigs.Systems, and the AudioManager the skills play their sounds through.
    /// </summary>
    public static void Systems()
    {
        Rigs.Systems();
        if (AudioManager.instance == null) new GameObject("AudioManager").AddComponent<AudioManager>();
    }

    /// <summary>Flat ground (layer 28) with its top at y = 0, which shots and markers land on.</summary>
    public static void Ground()
    {
        GameObject go = new GameObject("Ground");
        go.layer = Rigs.GroundLayer;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(200f, 1f, 200f);
        box.center = new Vector3(0f, -0.5f, 0f);
    }

    static AIAgent Build(GameObject go, Vector3 position, AiType aiType, Action<GameObject> setup)
    {
        go.layer = Rigs.CreepLayer;
        go.transform.position = position;
        go.AddComponent<CapsuleCollider>().center = new Vector3(0f, 1f, 0f);
        go.AddComponent<Rigidbody>().useGravity = false;
        Unit unit = go.AddComponent<Unit>();
        unit.unitType = UnitType.AI;
        unit.unitForce = UnitForce.CREEP;
        UnitAttachPoints ap = go.GetComponent<UnitAttachPoints>();
        ap.shootPoint = Point(go, new Vector3(0f, 1f, 0.6f));
        ap.overhead = Point(go, new Vector3(0f, 2.2f, 0f));
        ap.chest = Point(go, new Vector3(0f, 1.3f, 0f));
        ap.spine = Point(go, new Vector3(0f, 1f, 0f));
        ap.leftWeapon = Point(go, new Vector3(-0.4f, 1f, 0.3f));
        ap.rightWeapon = Point(go, new Vector3(0.4f, 1f, 0.3f));
        ap.other = Point(go, new Vector3(0f, 1f, 0f));
        AIAgent agent = go.AddComponent<AIAgent>();
        agent.aiType = aiType;
        agent.minimalChaseRange = 1f;
        go.AddComponent<SkillSet>();
        setup?.Invoke(go);
        go.SetActive(true);
        return agent;
    }

    /// <summary>A melee NormalAttack: hits once 0.3 s into the swing, within 1.5 of the target.</summary>
    public static NormalAttack Melee(GameObject go, float damage = 10f, float cooldown = 1f)
    {
        NormalAttack attack = go.AddComponent<NormalAttack>();
        attack.attackType = AttackType.Instant;
        attack.damageType = DamageType.Melee;
        attack.damageValue = damage;
        attack.stunKnockChance = 0f;
        attack.cooldown = cooldown;
        attack.attackPrecastTime = 0.3f;
        attack.attackBackswingTime = 0.3f;
        attack.attackPossibleRange = 1.5f;
        attack.attackDamageRange = 2f;
        attack.attackStopRange = 3f;
        return attack;
    }

    /// <summary>A sound asset with a one-second clip.</summary>
    public static AudioSource Sound()
    {
        AudioSource source = Rigs.Prefab("Sound", typeof(AudioSource)).GetComponent<AudioSource>();
        source.clip = AudioClip.Create("clip", 44100, 1, 44100, false);
        return source;
    }

    /// <summary>A component on a child of go (weapon trails, the sword effect).</summary>
    public static T Part<T>(GameObject go) where T : Component
    {
        return Point(go, Vector3.zero).gameObject.AddComponent<T>();
    }

    /// <summary>The Bullet of a type's prefab, given a mover that flies it forward at speed.</summary>
    public static Bullet Flying(BulletType type, float speed = 15f)
    {
        GameObject proto = BulletSystem.instance.bulletSystemList[(int)type].objectProto;
        BulletAccelerate mover = proto.AddComponent<BulletAccelerate>();
        mover.speed = mover.maxSpeed = speed;
        return proto.GetComponent<Bullet>();
    }

    /// <summary>Hp and shield together: the damage a unit has left to take.</summary>
    public static float Health(Unit unit)
    {
        return unit.GetHp() + unit.GetDp();
    }

    static Transform Point(GameObject go, Vector3 localPosition)
    {
        GameObject p = new GameObject("Point");
        p.transform.SetParent(go.transform, false);
        p.transform.localPosition = localPosition;
        return p.transform;
    }
}
