/*
 * A countdown status for a suicide bomber. Its base duration is explodeDelay and its attacker is
 * the unit itself. While the fuse runs, the AI moves faster, lit audio plays, a spark effect is
 * attached and the material fades from white to red. When the target comes within explodeRange, or
 * little time is left, the mask becomes Stun only and the Boom animation plays; after
 * explodeAnimationDelay it calls ForceExit. OnExit hides the meshes, deals infinite damage to the
 * unit itself and spawns the explosion bullet. OnRemove hands the explosion to BomberDeath if it
 * has not happened yet.
 */
using UnityEngine;

public class SuicideBombReady : UnitStatus
{
    private AIAgent agent;
    private float speedMultiplier = 1.5f;

    private float explodeRange = 3.0f;

    private float animDelayTimer;
    private float explodeAnimationDelay = 0.65f;

    private int explodeAnimationHashID;
    private bool bStartExploding;
    private bool bHasExploded;

    private float colorLerpTimer;

    private UnitMaterialManager mat;

    private AudioSource audio;
    private AudioSource audioProto;

    private Effect sparkEffect;

	public SuicideBombReady(Unit unit, float speedUpPercentage, float explodeDelay, float explodeTriggerRange, AudioSource litAudioSource):
        base(unit, explodeDelay, unit)
    {
        // At the start only the Suicide bit is set; Update replaces it with Stun once the
        // explosion begins.
        AttribMask = (uint)(UnitStatusAttrib.Suicide);

        // speedUpPercentage is used directly as the multiplier value, and OnExit removes the same
        // value.
        speedMultiplier = speedUpPercentage;
        explodeRange = explodeTriggerRange;

        agent = unit.GetComponent<AIAgent>();

        explodeAnimationHashID = Animator.StringToHash("Boom");

        mat = unit.GetComponent<UnitMaterialManager>();

        colorLerpTimer = 0.0f;

        audioProto = litAudioSource;
    }

    public override void OnEnter()
    {
        agent.AddSpeedModifier(SpeedMultiplier.MoveSpeed, speedMultiplier);

        // The source returned by AudioManager is kept so that OnExit can stop it.
        audio = AudioManager.instance.AudioPlay(unit.attachPoints.overhead.gameObject, audioProto, "beam");

        sparkEffect = EffectSystem.CreateEffect(EffectType.BombSpark, unit.attachPoints.other.position, unit.attachPoints.other.rotation).GetComponent<Effect>();
        sparkEffect.attachToTarget = unit.attachPoints.other;
    }

    public override void OnExit()
    {
        // bHasExploded tells OnRemove that this explosion already happened, so OnRemove does not
        // also enable BomberDeath.
        bHasExploded = true;

        SkinnedMeshRenderer[] localMesh = agent.GetComponentsInChildren<SkinnedMeshRenderer>();

        for (int i = 0; i < localMesh.Length; i++)
        {
            localMesh[i].enabled = false;
        }

        if (audio != null)
        {
            audio.Stop();
        }

        if (sparkEffect != null)
        {
            sparkEffect.StopSmoothly(0.3f);
        }

        agent.RemoveSpeedModifier(SpeedMultiplier.MoveSpeed, speedMultiplier);

        // The unit deals infinite Direct damage to itself with a force of 800.
        DamageSystem.UnitDamageTarget(unit, unit, DamageType.Direct, float.PositiveInfinity, 800.0f, unit.transform.position, Vector3.zero, 0.0f, true, true);

        BulletSystem.CreateBullet(unit, BulletType.BulletGuilityBagExp, unit.attachPoints.shootPoint.position, unit.transform.rotation);
      
    }

    public override void Update()
    {
        //播放动画时间
        if (bStartExploding)
        {
            // Once exploding starts, the distance check and the color fade stop, and only this
            // animation timer advances.
            animDelayTimer += Time.deltaTime;

            if (animDelayTimer >= explodeAnimationDelay)
            {
                ForceExit();
            }

            return;
        }

        //触碰到了玩家
        if (agent.GetRealDistToTarget() <= explodeRange)
        {
            // Assigning the mask outright drops the Suicide bit, so HasStatus(Suicide) is false
            // during the Boom animation.
            AttribMask = (uint)(UnitStatusAttrib.Stun);
            bStartExploding = true;
            agent.PlayAnimationFaded(explodeAnimationHashID);
        }
        //播放动画时间快到了 也触发
        else if (GetTimeLeft() <= explodeAnimationDelay)
        {
            AttribMask = (uint)(UnitStatusAttrib.Stun);
            bStartExploding = true;
            agent.PlayAnimationFaded(explodeAnimationHashID);
        }

        // The fade adds deltaTime / Duration each frame and reaches full red after Duration
        // seconds. Example: Duration 4 with a 0.02 s frame adds 0.005 per frame.
        colorLerpTimer += Time.deltaTime / Duration;
        mat.SetMaterialColor(Color.Lerp(Color.white, Color.red, colorLerpTimer));

    }

    public override UnitStatus Clone()
    {
        return this.MemberwiseClone() as SuicideBombReady;
    }

    /// <summary>
    /// Reapplying this status is ignored, so the countdown is never restarted.
    /// </summary>
    public override void Refresh(UnitStatus other)
    {
        //do nothing
    }

    public override void OnRemove()
    {
        // If the status is removed without OnExit having run, as RemoveAll does, the unit's
        // BomberDeath component is enabled. It then explodes after its own explodeDelay. That
        // component is required here.
        if (!bHasExploded)
        {
            agent.GetComponent<BomberDeath>().SetActive(true);
        }
    }
}
