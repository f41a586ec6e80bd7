/*
 * A channelled laser driven by attackTimer in ChannelUpdate through four back-to-back phases:
 * precast, charging, firing and backswing. Charging creates the beam once and keeps its end point
 * on a sphere cast along the owner's forward axis. The first firing frame switches the beam to its
 * fire animation and sound. Each firing frame then repeats the cast and damages an enemy unit it
 * hits (or any unit while the owner is Crazy), optionally adding stun and knockback. LaserEnd
 * fades out and destroys the beam. Both channel exits call LaserEnd, and it does nothing once the
 * beam is gone.
 */
using UnityEngine;
using DG.Tweening;

public class LaserAttack : ChannelSkill {
	[Header("===攻击相关参数设置===")]
	public UnityEngine.Object laserBeamProto;
	private AIAgent agent;
	private bool hasFired = false;

	/// <summary>
	/// Spread over firingTime, so a target kept in the beam for the whole firing phase takes about
	/// this much in total.
	/// </summary>
	public float totalDamage = 1000f;
	public float damageForce = 2000f;
	public float laserRadius = 0.5f;
	public float maxRange = 50f;
	public float stunTime = 0f;
	public float knockBackTime = 0f;
	public float knockBackSpeed = 5f;
	public float knockBackUpSpeed = 0f;
	/// <summary>
	/// Passed to RotateToTarget every channel frame, so the beam turns toward its target over time
	/// instead of snapping to it.
	/// </summary>
	public float angularSpeedModifier = 0.08f;
	private float attackTimer = 0f;

	[Header("===攻击前后摇时间设置===")]
	public float attackPrecastTime = 0.5f;
	public float chargingTime = 1f;
	public float firingTime = 3f;
	public float attackBackswingTime = 0.5f;
	/// <summary>
	/// Example with the defaults: 0.5 + 1 + 3 + 0.5 = 5 seconds, after which ChannelEndCondition
	/// ends the channel.
	/// </summary>
	public float totalAttackTime {
		get {
			return attackPrecastTime + chargingTime + firingTime + attackBackswingTime;
		}
	}

	[Header("===攻击范围判断圈设置===")]
	public float attackPossibleRange;

	[Header("===音效设置===")]
	public AudioSource laserFireAudio;
	public AudioSource laserChargeAudio;
	public AudioSource laserHitAudio;
	/// <summary>
	/// Null between casts. LaserCharge creates it and LaserEnd clears it, which lets LaserEnd run
	/// more than once.
	/// </summary>
	private UVAnimLineRenderer LaserBeam;
	private AudioSource beamAudioSource;

	/// <summary>
	/// Counts down on hitting frames, so the hit sound plays on every second frame that hits
	/// something.
	/// </summary>
	private int hitSoundInt = 0;
	/// <summary>
	/// Sphere-cast layer masks, chosen by the Crazy status first and then by the owner's force.
	/// </summary>
	private const int BulletCreepMask = 268438785;
	private const int BulletPlayerMask = 268438017;
	private const int BulletNeutralMask = 268438017;
	private const int BulletCrazyMask = 268439297;

	public override void AdditionalInit () {
		base.AdditionalInit();
		agent = GetComponent<AIAgent>();
		attackTimer = 0f;
		hasFired = false;
	}

	/// <summary>
	/// The channel can start only when the base check passes, the target is alive, no other skill
	/// is channelling, and the target is within attackPossibleRange.
	/// </summary>
	public 	override bool SkillCondition() { //Called in enter, check params for this channel.
		if (base.SkillCondition() && 
			agent.targetUnit != null && 
			agent.targetUnit.isAlive && 
			!agent.skillSet.IsAnySkillChanneling() &&
			agent.GetRealDistToTarget() <= attackPossibleRange)
			return true;
		return false;
	}

	public override bool ChannelEndCondition() { //Called every frame, determine when to stop this channel.
		if (attackTimer >= totalAttackTime){		
			return true;
		}
		return false;
	}

	public 	override void ChannelExitByCondition() { //Called when channel end
		LaserEnd();
	}

	public 	override void ChannelExitByInterruption() { //Called when channel end by interruption
		LaserEnd();
	}

	public 	override void SkillEnter() {
		base.SkillEnter ();
		attackTimer = 0f;
		hasFired = false;
		//play Pose animation when precast, do something here.
		agent.AnimCrossFade(Animator.StringToHash("Base.Channel"), agent.crossFadeTime);
		agent.StopAgent();
	}

	public override void ChannelUpdate() {
		// Example with the defaults: charging runs from 0.5 to 1.5 seconds, firing from 1.5 to
		// 4.5, and from 4.5 to 5 each frame calls LaserEnd.
		attackTimer += Time.deltaTime;

		if (agent.targetUnit) {
			this.agent.RotateToTarget(agent.targetUnit.transform.position, angularSpeedModifier);
		}
		if (attackTimer >= attackPrecastTime) {
			if (attackTimer < attackPrecastTime + chargingTime) {
				LaserCharge();
			}
			else if (attackTimer < attackPrecastTime + chargingTime + firingTime) {
				// hasFired limits LaserFire to the first firing frame. SkillEnter clears it for
				// the next cast.
				if (!hasFired) {
					LaserFire();
					hasFired = true;
				}
				LaserFireUpdate();
			}
			else {
				LaserEnd();
			}
		}
	}

	public 	void LaserCharge() {
		if (LaserBeam == null) {
			// Created only when the beam is missing, so the charge sound also starts once per
			// cast.
			LaserBeam = (Instantiate(laserBeamProto) as GameObject).GetComponent<UVAnimLineRenderer>();
			beamAudioSource = AudioManager.instance.AudioPlay(owner.attachPoints.shootPoint.gameObject, laserChargeAudio, "beam");
		}
		LaserBeam.startNode.position = owner.attachPoints.shootPoint.position;

		Ray ray = new Ray(owner.attachPoints.shootPoint.position, owner.transform.forward);
		RaycastHit hit;
		int layerMask;
		if (owner.StatusManager.HasStatus(UnitStatusAttrib.Crazy))
			layerMask = BulletCrazyMask;
		else {
			if (owner.unitForce == UnitForce.CREEP)
			layerMask = BulletCreepMask;
			else if (owner.unitForce == UnitForce.PLAYER)
				layerMask = BulletPlayerMask;
			else
				layerMask = BulletNeutralMask;
		}
		bool isHit = Physics.SphereCast(ray, laserRadius, out hit, maxRange, layerMask);
		if (isHit) {
			// SphereCast distance is where the sphere's centre stops on contact. Adding the radius
			// moves the end point onward to about the surface, so a hit at 10 with radius 0.5 puts
			// the end at 10.5.
			LaserBeam.endNode.position = ray.GetPoint(hit.distance + laserRadius);
			LaserBeam.endNode.rotation = Quaternion.LookRotation(hit.normal);
		}
		else {
			LaserBeam.endNode.position = ray.GetPoint(maxRange);
		}
	}

	public 	void LaserFire() {
	
		//start to fire beam and animate
		LaserBeam.GetComponent<Animator>().CrossFade("Fire", 0.2f);
		
		// This replaces the charge sound in beamAudioSource, so LaserEnd stops the fire sound.
		beamAudioSource = AudioManager.instance.AudioPlay(owner.attachPoints.shootPoint.gameObject, laserFireAudio, "beam");

		// Reset so that the first hitting frame of this firing phase plays the hit sound.
		hitSoundInt = 0;
	}

	public 	void LaserFireUpdate() {
		LaserBeam.startNode.position = owner.attachPoints.shootPoint.position;
		
		Ray ray = new Ray(owner.attachPoints.shootPoint.position, owner.transform.forward);
		RaycastHit hit;
		int layerMask;
		if (owner.StatusManager.HasStatus(UnitStatusAttrib.Crazy))
			layerMask = BulletCrazyMask;
		else {
			if (owner.unitForce == UnitForce.CREEP)
			layerMask = BulletCreepMask;
			else if (owner.unitForce == UnitForce.PLAYER)
				layerMask = BulletPlayerMask;
			else
				layerMask = BulletNeutralMask;
		}

		bool isHit = Physics.SphereCast(ray, laserRadius, out hit, maxRange, layerMask);
		if (isHit) {
			LaserBeam.endNode.position = ray.GetPoint(hit.distance + laserRadius);
			LaserBeam.endNode.rotation = Quaternion.LookRotation(hit.normal);
			
			//laser hit sound
			hitSoundInt--;
			if (hitSoundInt < 0) {
				hitSoundInt = 1;
				AudioManager.instance.AudioPlay(LaserBeam.endNode.gameObject, laserHitAudio, "Laser");
			}

			//deal damage
			if (Unit.IsInUnitLayer(hit.collider.gameObject)) {
				//if hit a unit.
				Unit unit = hit.collider.gameObject.GetComponent<Unit>();
				if (owner.IsEnemy(unit) || owner.StatusManager.HasStatus(UnitStatusAttrib.Crazy)) {

					UnitStatus status = null;

					//add stun status
					if (stunTime > 0) {
						// Applied on every hitting frame. Repeated statuses go through AddStatus,
						// and each status class's Refresh handles them.
						status = new StunStatus(unit, stunTime, owner);
						unit.AddStatus(status);
					}
					
					//add knockback status
					if (knockBackTime > 0) {
						status = new KnockbackStatus(unit, knockBackSpeed, knockBackUpSpeed, transform.forward, knockBackTime, owner);
						unit.AddStatus(status);
					}

					//damage.
					DamageSystem.UnitDamageTarget(owner, unit, DamageType.Ranged, totalDamage * (Time.deltaTime / firingTime), damageForce, hit.point, owner.transform.forward);
				}
			}
		}
		else {
			LaserBeam.endNode.position = ray.GetPoint(maxRange);
		}
	}

	public 	void LaserEnd() {
		if (LaserBeam) {
			LaserBeam.GetComponent<Animator>().CrossFade("End", 0.3f);
			if (beamAudioSource != null)
			beamAudioSource.Stop();

			ParticleSystem[] particles = LaserBeam.GetComponentsInChildren<ParticleSystem>();
			for(int i = 0; i < particles.Length; i++)
				particles[i].Stop();

			// The one-second delay lets the End animation and the stopping particles play out
			// before the object is removed.
			Destroy(LaserBeam.gameObject, 1f);
			LaserBeam = null;
		}
	}
}
