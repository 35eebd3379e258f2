/*
 * Lists twelve weapon effect kinds, numbered 0 to 11 in order.
 */
using UnityEngine;

public enum F3DFXType
{
	Vulcan,
	SoloGun,
	Sniper,
	ShotGun,
	Seeker,
	RailGun,
	PlasmaGun,
	PlasmaBeam,
	PlasmaBeamHeavy,
	LightningGun,
	FlameRed,
	LaserImpulse,
}
