/*
 * Enumerations and one frame struct that describe Xft effect settings: emitter shapes and
 * directions, affector kinds, render and sprite types, UV and color animation modes, and effect
 * event kinds. Most rely on implicit numbering from zero. Reordering members therefore changes the
 * integer value of any setting Unity has already serialized.
 */
using System;
using UnityEngine;

namespace Xft
{
	public enum AFFECTORTYPE
	{
		RotateAffector = 0,
		UVAffector,
		UVRotAffector,
		ScaleAffector,
		ColorAffector,
		GravityAffector,
		BombAffector,
		AirFieldAffector,
		JetAffector,
		VortexAffector,
		TurbulenceAffector,
		DragAffector,
		SineAffector,
		UVScaleAffector
	}
}
namespace Xft
{
	public enum BOMBDECAYTYPE
	{
		None,
		Linear,
		Exponential
	}
}
namespace Xft
{
	public enum BOMBTYPE
	{
		Planar,
		Spherical,
		Cylindrical
	}
}
namespace Xft
{
	public enum COLLITION_TYPE
	{
		Sphere,
		CollisionLayer,
		Plane
	}
}
namespace Xft
{
	public enum COLOR_CHANGE_TYPE
	{
		Constant,
		Gradient
	}
}
namespace Xft
{
	public enum COLOR_GRADUAL_TYPE
	{
		CLAMP,
		LOOP,
		REVERSE,
		CURVE
	}
}
namespace Xft
{
	public enum DIRECTION_TYPE
	{
		Planar,
		Cone,
		Sphere,
		Cylindrical,
		Spline
	}
}
namespace Xft
{
	[Serializable]
	public enum EEmitSplinePos
	{
		StartPoint,
		Random,
		Uniformly
	}
}
namespace Xft
{
	[Serializable]
	public enum EEmitWay
	{
		ByRate,
		ByDistance,
		ByCurve
	}
}
namespace Xft
{
	public enum EMITTYPE
	{
		POINT,
		BOX,
		SPHERE,
		CIRCLE,
		LINE,
		Mesh,
		Spline
	}
}
namespace Xft
{
	/// <summary>
	/// Frame rectangle kept in unsigned 16-bit fields, so each coordinate and size must lie between
	/// 0 and 65535.
	/// </summary>
	public struct EanFrame
	{
		public ushort X;

		public ushort Y;

		public ushort Width;

		public ushort Height;
	}
}
namespace Xft
{
	public enum GAFTTYPE
	{
		Planar,
		Spherical
	}
}
namespace Xft
{
	public enum MAGTYPE
	{
		Fixed,
		/// <summary>
		/// Keeping this member holds Curve01 at 2; removing it would renumber Curve01 to 1.
		/// </summary>
		[Obsolete("not used")]
		Curve_OBSOLETE,
		Curve01
	}
}
namespace Xft
{
	public enum MESHEMIT_TYPE
	{
		ByVertex,
		ByTriangle
	}
}
namespace Xft
{
	public enum ORIPOINT
	{
		/// <summary>
		/// Explicit hex values 0 to 8 match the declaration order.
		/// </summary>
		CENTER = 0x0,
		LEFT_UP = 0x1,
		LEFT_BOTTOM = 0x2,
		RIGHT_BOTTOM = 0x3,
		RIGHT_UP = 0x4,
		BOTTOM_CENTER = 0x5,
		TOP_CENTER = 0x6,
		LEFT_CENTER = 0x7,
		RIGHT_CENTER = 0x8
	}
}
namespace Xft
{
	public enum RENDER_TYPE
	{
		Sprite,
		RibbonTrail,
		Cone,
		CustomMesh,
		Rope,
		SphericalBillboard,
		SplineTrail
	}
}
namespace Xft
{
	public enum RSTYPE
	{
		NONE,
		SIMPLE,
		CURVE,
		CURVE01,
		RANDOM
	}
}
namespace Xft
{
	public enum STYPE
	{
		BILLBOARD,
		BILLBOARD_SELF,
		XY,
		BILLBOARD_Y
	}
}
namespace Xft
{
	public enum UVTYPE
	{
		None = 0,
		TextureSheetAnimation,
		UVScroll,
		UVScale
	}
}
namespace Xft
{
	[Serializable]
	public enum UV_STRETCH
	{
		Vertical,
		Horizontal
	}
}
namespace Xft
{
	public enum WRAP_TYPE
	{
		CLAMP,
		LOOP,
		REVERSE
	}
}
namespace Xft
{
	[Serializable]
	public enum XCameraShakeType
	{
		Spring,
		Curve
	}
}
namespace Xft
{
	/// <summary>
	/// XEventType and XftEventType share some names but not values: TimeScale is 4 here and 7 in
	/// XftEventType, so a cast between them does not keep the meaning.
	/// </summary>
	public enum XEventType
	{
		CameraShake,
		Sound,
		Light,
		CameraEffect,
		TimeScale
	}
}
namespace Xft
{
	public enum XftEventType
	{
		CameraShake,
		Sound,
		Light,
		CameraRadialBlur,
		CameraGlow,
		CameraRadialBlurMask,
		CameraColorInverse,
		TimeScale
	}
}
