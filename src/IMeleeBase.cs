/*
 * Contract for a melee attack that is initialised, fired and ceased.
 */
using UnityEngine;

public interface IMeleeBase
{
	void Init();

	void Fire();

	void Cease();
}
