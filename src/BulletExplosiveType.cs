/*
 * Ways a bullet resolves on hit or over time; count equals five.
 */
using System;

public enum BulletExplosiveType
{
	Single = 0,
	Explosive,
	Penetrate,
	Timed,
    Bounce,
	count
}
