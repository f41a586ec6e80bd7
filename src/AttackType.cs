/// <summary>
/// Enumerations used to form AttackOption's string name at initialisation
/// NOTE: THESE ENUM MUST MATCH ABILITYVALUE.ASSET's STRING VALUE FORMAT
/// YOU HAVE BEEN WARNED
/// </summary>

public enum AttackType
{
	/// <summary>
	/// Explicit values keep Instant at 0 and Projectile at 1 even if members are reordered.
	/// </summary>
	Instant = 0,
	Projectile = 1,
}
