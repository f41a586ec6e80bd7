/*
 * Plays a boss death sequence: on enable it starts a looping spell animation and spawns a bat
 * effect that follows the chest, then Update times a second bat effect and a final explosion
 * before destroying the object.
 */
using UnityEngine;

public class BossRemiliaDeath : MonoBehaviour
{
	private Animator thisAnimator;

	private Unit thisUnit;

	private float timer;

	public float expDelay = 2f;

	public float effectDelay = 1f;

	/// <summary>
	/// Cleared on first trigger so the delayed bat effect spawns only once.
	/// </summary>
	private bool effectFlag = true;

	private void Awake()
	{
		thisAnimator = GetComponent<Animator>();
		thisUnit = GetComponent<Unit>();
	}

	private void OnEnable()
	{
		thisAnimator.CrossFadeInFixedTime("Spell_Loop", 0.3f);
		timer = 0f;
		GameObject batEffect = EffectSystem.CreateEffect(EffectType.BossRemiliaBatDisappear, thisUnit.attachPoints.chest.position, Quaternion.identity);
		batEffect.GetComponent<Effect>().attachToTarget = thisUnit.attachPoints.chest;
	}

	private void Update()
	{
		timer += Time.deltaTime;
		if (timer >= effectDelay && effectFlag)
		{
			effectFlag = false;
			EffectSystem.CreateEffect(EffectType.BossRemiliaBatDisappear, thisUnit.attachPoints.chest.position, Quaternion.identity);
		}
		if (timer >= expDelay)
		{
			EffectSystem.CreateEffect(EffectType.BossRemiliaDeathExp, thisUnit.attachPoints.chest.position, Quaternion.identity);
			// Destroy takes effect at frame end, so disabling first stops another Update from
			// spawning a second explosion.
			base.enabled = false;
			Object.Destroy(base.gameObject);
		}
	}
}
