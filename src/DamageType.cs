using UnityEngine;

public enum DamageType
{
	/// <summary>
	/// Melee is 0; add new damage types at the end to keep existing values.
	/// </summary>
	Melee = 0,
	Ranged,
	Explosive,
	Direct //Melee + Direct???
}
