using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player jobs' level scene on top of the shared Rigs: what Rigs leaves out (audio, a running
/// mission, HUD panels, ground, the inspector fields of some characters) and helpers for
/// bullets, targets and power-ups.
/// </summary>
public static class PlayerRig
{
    /// <summary>
    /// Rigs.Systems, and what a level scene holds besides for the player jobs: the audio manager, a
    /// running mission, the HUD panels the player reaches (UI_Controller) and the ground (layer 28).
    /// </summary>
    public static void Scene()
    {
        Rigs.Systems();
        new GameObject("AudioManager").AddComponent<AudioManager>();
        // A level always has a mission running; an empty list would count as a won stage.
        MissionSystem missions = new GameObject("MissionSystem").AddComponent<MissionSystem>();
        missions.missionList = new List<Mission> { new GameObject("Mission").AddComponent<Mission>() };
        Hud();

        GameObject ground = new GameObject("Ground");
        ground.layer = Rigs.GroundLayer;
        ground.AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
        ground.transform.position = new Vector3(0f, -0.5f, 0f);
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
        ui.uiPoint.pointCount = new GameObject("PointCount").AddComponent<Text>();
        ui.uiPoint.pointCountAnimator = ui.uiPoint.pointCount.gameObject.AddComponent<Animator>();
        ui.uiMagicPieces = new GameObject("MagicPieces").AddComponent<UI_MagicPieces>();
        ui.uiMagicPieces.animatorList = new List<Animator>();
        for (int i = 0; i < 8; i++) ui.uiMagicPieces.animatorList.Add(new GameObject("Piece" + i).AddComponent<Animator>());
        ui.uiChar = new GameObject("UI_Char").AddComponent<UI_Char>();
        ui.uiChar.secondIcon = new GameObject("Icon").AddComponent<Image>();
        ui.uiChar.secondCountText = new GameObject("Count").AddComponent<Text>();
    }

    /// <summary>
    /// Sets up the prefab that BulletSystem pools for type (Rigs.Systems made it): how it explodes,
    /// a straight flight at speed (BulletAccelerate; none for 0), or a trigger collider for
    /// bullets that pass through units.
    /// </summary>
    public static Bullet BulletProto(BulletType type, Bullet.BulletExplosiveType explosive, float speed = 20f, bool trigger = false)
    {
        GameObject proto = BulletSystem.instance.bulletSystemList[(int)type].objectProto;
        proto.GetComponent<SphereCollider>().isTrigger = trigger;
        Bullet b = proto.GetComponent<Bullet>();
        b.explosiveType = explosive;
        if (speed > 0f)
        {
            BulletAccelerate mover = proto.AddComponent<BulletAccelerate>();
            mover.speed = mover.minSpeed = mover.maxSpeed = speed;
        }
        return b;
    }

    public static ObjectPool PoolOf(BulletType type) { return BulletSystem.instance.bulletSystemList[(int)type].objectPool; }

    /// <summary>
    /// Rigs.Player at the origin with main and second character, the inspector fields Rigs leaves
    /// unset (Marisa's laser beam and sounds, the melee sounds, the "other" attach point off the
    /// ground: Byakuren's second muzzle, Tenshi's throwing hand), and the camera where CameraSystem
    /// holds it over the player.
    /// </summary>
    public static PlayerSystem Player(CharacterType main, CharacterType second)
    {
        PlayerSystem player = Rigs.Player(Vector3.zero, main, second);
        foreach (CharacterObject ch in player.CharacterList)
        {
            ch.character.GetComponent<UnitAttachPoints>().other.localPosition = new Vector3(0.3f, 1.5f, 0.3f);
            MarisaWeapon laser = ch.character.GetComponent<MarisaWeapon>();
            if (laser != null)
            {
                laser.LaserBeamProto = LaserBeamProto();
                laser.laserChargeAudio = laser.laserFireAudio = laser.laserHitAudio = Sound();
            }
            UtsuhoMelee melee = ch.character.GetComponent<UtsuhoMelee>();
            if (melee != null) melee.meleeSound = melee.hitSound = Sound();
        }
        SettleCamera();
        return player;
    }

    /// <summary>Puts the camera where CameraSystem's follow settles (its orbit around its target).</summary>
    public static void SettleCamera()
    {
        CameraSystem cam = CameraSystem.instance;
        Quaternion rotation = Quaternion.Euler(cam.angleWithGround, cam.angleYAxis, 0f);
        cam.transform.rotation = rotation;
        cam.transform.position = rotation * Vector3.forward * -cam.distanceToTarget + cam.target.position + cam.cameraTargetOffset;
    }

    /// <summary>An audio source kept with the prefabs, as a sound the inspector points at.</summary>
    public static AudioSource Sound()
    {
        return Rigs.Prefab("Sound", typeof(AudioSource)).GetComponent<AudioSource>();
    }

    static GameObject LaserBeamProto()
    {
        GameObject go = Rigs.Prefab("LaserBeam", typeof(Animator), typeof(UVAnimLineRenderer));
        UVAnimLineRenderer beam = go.GetComponent<UVAnimLineRenderer>();
        beam.startNode = new GameObject("Start").transform;
        beam.startNode.SetParent(go.transform, false);
        beam.endNode = new GameObject("End").transform;
        beam.endNode.SetParent(go.transform, false);
        return go;
    }

    /// <summary>
    /// A creep (Rigs.Enemy) that stays where it is put and does not go for the player: a target
    /// for the player's attacks. Its hp and shield are Unit's (45 and 70).
    /// </summary>
    public static Unit Enemy(Vector3 pos)
    {
        AIAgent agent = Rigs.Enemy(pos);
        agent.seekRange = 0f;
        agent.thisNavMeshAgent.speed = 0f;
        return agent.thisUnit;
    }

    /// <summary>What a unit has lost of its hp and shield together.</summary>
    public static float Lost(Unit u) { return u.maxHp + u.MaxDp - u.GetHp() - u.GetDp(); }

    /// <summary>
    /// Rigs.PowerUpPrefab with no launch and no gravity: the stand-in physics has no ground
    /// contact to land it on, so it lies where it appears.
    /// </summary>
    public static PowerUp ItemPrefab(PowerUpType type, float value)
    {
        GameObject go = Rigs.PowerUpPrefab(type, value);
        go.GetComponent<Rigidbody>().useGravity = false;
        PowerUp pu = go.GetComponent<PowerUp>();
        pu.ySpeed = pu.randomYSpeed = pu.randomXZRadius = 0f;
        return pu;
    }

    /// <summary>A power-up of that kind lying at pos.</summary>
    public static PowerUp Item(PowerUpType type, float value, Vector3 pos)
    {
        return Object.Instantiate(ItemPrefab(type, value), pos, Quaternion.identity);
    }

    /// <summary>Where the mouse must be for the camera ray to meet world point p.</summary>
    public static Vector3 MouseAt(Vector3 p) { return Camera.main.WorldToScreenPoint(p); }
}
