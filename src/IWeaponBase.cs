/*
 * Weapon contract whose Fire and Cease return a bool, with float ammo values.
 */
using UnityEngine;

public interface IWeaponBase
{
	bool Fire();

	bool Cease();

    float CurrentAmmo { set; get; }
    float MaxAmmo { get; }
    float AmmoPerShoot { get; }
}
