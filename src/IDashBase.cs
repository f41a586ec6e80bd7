/*
 * Contract for a dash ability with init, dash and end steps.
 */
using UnityEngine;

public interface IDashBase
{
	void Init();

	void Dash();

	void End();
}
