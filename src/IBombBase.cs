/*
 * Contract for a bomb ability that can be fired and ceased.
 */
using UnityEngine;

public interface IBombBase
{
	void Fire();

	void Cease();
}
