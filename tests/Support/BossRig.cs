using UnityEngine;

/// <summary>
/// What the boss, tentacle and poison tests add on top of Rigs: a creep body as those scenes hold
/// it, the HUD's spell cut-in, the audio manager, flat ground, and counts of live bullets.
/// </summary>
public static class BossRig
{
    /// <summary>
    /// A creep body (layer 9): collider, kinematic rigidbody, Animator, Unit with maxHp and no
    /// shield, attach points, and a UnitDeath that removes the body 1 s after death. Inactive: the
    /// caller adds its scripts, sets their fields and calls Activate.
    /// </summary>
    public static Unit Body(string name, Vector3 position, float maxHp)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.layer = Rigs.CreepLayer;
        go.transform.position = position;
        go.AddComponent<CapsuleCollider>().center = new Vector3(0f, 1f, 0f);
        Rigidbody rb = go.AddComponent<Rigidbody>();
        rb.useGravity = false;
        rb.isKinematic = true;
        go.AddComponent<Animator>();
        Unit unit = go.AddComponent<Unit>();
        unit.unitType = UnitType.AI;
        unit.unitForce = UnitForce.CREEP;
        unit.maxHp = maxHp;
        unit.maxDp = 0f;
        UnitAttachPoints ap = go.GetComponent<UnitAttachPoints>();
        ap.shootPoint = Child(go.transform, "ShootPoint", new Vector3(0f, 1f, 0.6f));
        ap.overhead = Child(go.transform, "Overhead", new Vector3(0f, 2.2f, 0f));
        ap.chest = Child(go.transform, "Chest", new Vector3(0f, 1.3f, 0f));
        ap.spine = Child(go.transform, "Spine", new Vector3(0f, 1f, 0f));
        ap.leftWeapon = Child(go.transform, "LeftWeapon", new Vector3(-0.4f, 1f, 0.3f));
        ap.rightWeapon = Child(go.transform, "RightWeapon", new Vector3(0.4f, 1f, 0.3f));
        ap.other = Child(go.transform, "Other", new Vector3(0f, 1.5f, 0f));
        go.AddComponent<UnitDeath>().destroyTime = 1f;
        return unit;
    }

    /// <summary>The UnitDeath stops script and runs the onDeath scripts (disabled until then); activates the body.</summary>
    public static void Activate(Unit unit, MonoBehaviour script, params MonoBehaviour[] onDeath)
    {
        foreach (MonoBehaviour mb in onDeath) mb.enabled = false;
        UnitDeath death = unit.GetComponent<UnitDeath>();
        if (script != null) death.scriptToStop.Add(script);
        death.scriptToRun.AddRange(onDeath);
        unit.gameObject.SetActive(true);
    }

    /// <summary>Gives the unit hp to spare and no shield, so hits show whole on its hp.</summary>
    public static void Sturdy(Unit unit)
    {
        unit.maxHp = 10000f;
        unit.SetHp(10000f);
        unit.maxDp = 0f;
        unit.SetDp(0f);
    }

    public static void Kill(Unit attacker, Unit target)
    {
        DamageSystem.UnitDamageTarget(attacker, target, DamageType.Direct, target.GetHp(), 0f, target.transform.position);
    }

    /// <summary>Takes hp down to the given share of maxHp, as the player's hits would.</summary>
    public static void HitDownTo(Unit attacker, Unit target, float percent)
    {
        DamageSystem.UnitDamageTarget(attacker, target, DamageType.Direct, target.GetHp() - target.maxHp * percent, 0f, target.transform.position);
    }

    public static Transform Child(Transform parent, string name, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go.transform;
    }

    public static T Child<T>(Transform parent, string name) where T : Component
    {
        return Child(parent, name, Vector3.zero).gameObject.AddComponent<T>();
    }

    /// <summary>The HUD's spell cut-in, reached by the bosses through UI_Controller.</summary>
    public static UI_SpellEffect SpellEffect()
    {
        GameObject hud = new GameObject("UI_Controller");
        UI_Controller controller = hud.AddComponent<UI_Controller>();
        UI_SpellEffect effect = Child<UI_SpellEffect>(hud.transform, "SpellEffect");
        effect.cutInFrame = new GameObject("Frame").AddComponent<RectTransform>();
        effect.cutIn = new GameObject("CutIn").AddComponent<UnityEngine.UI.Image>();
        effect.spellText = new GameObject("Text").AddComponent<UnityEngine.UI.Text>();
        controller.uiSpellEffect = effect;
        return effect;
    }

    public static AudioManager Audio()
    {
        return new GameObject("AudioManager").AddComponent<AudioManager>();
    }

    /// <summary>A flat floor on the ground layer with its top at y = 0.</summary>
    public static void Ground()
    {
        GameObject go = new GameObject("Ground");
        go.layer = Rigs.GroundLayer;
        go.transform.position = new Vector3(0f, -0.5f, 0f);
        go.AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
    }

    public static GameObject BulletProto(BulletType type)
    {
        return BulletSystem.instance.bulletSystemList[(int)type].objectProto;
    }

    public static GameObject EffectProto(EffectType type)
    {
        return EffectSystem.instance.effectPoolList.Find(p => p.protoObj.GetComponent<Effect>().effectType == type).protoObj;
    }

    /// <summary>Bullets of a type out in the scene (pooled ones are inactive).</summary>
    public static int LiveBullets(BulletType type)
    {
        int n = 0;
        foreach (Bullet b in Object.FindObjectsOfType<Bullet>()) if (b.bulletType == type) n++;
        return n;
    }

    public static bool InState(Component unit, string state)
    {
        Animator a = unit.GetComponent<Animator>();
        return a.GetCurrentAnimatorStateInfo(0).IsName(state) || a.GetNextAnimatorStateInfo(0).IsName(state);
    }
}
