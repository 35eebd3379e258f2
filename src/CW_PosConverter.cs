/*
 * Bends flat virtual coordinates onto a drum that turns around the x axis, so the track curves
 * away. The inspector values are copied into static fields in Awake and again every frame, so the
 * static helpers use the live settings wherever they are called from.
 */
using UnityEngine;

public class CW_PosConverter : MonoBehaviour {

	public Vector3 mOriginPos = Vector3.zero;
	public float mRadius = 100;
	
	public static Vector3 originPos = Vector3.zero;
	public static float radius = 100f;
	/// <summary>
	/// Shared scratch vector. Vector3 is a struct, so each call returns its own copy.
	/// </summary>
	static Vector3 tmpCurvePos = Vector3.zero;
	
	
	public static Vector3 GetCurveVectorUp(Vector3 virPos){
		float radAngle = virPos.z / radius;
		// Returns a rotation about x in degrees: with radius 100, z = 100 gives about 57.3.
		return Vector3.right * radAngle * Mathf.Rad2Deg; // eurler angle
	}
	
	public static Vector3 GetCurvePos(Vector3 virPos){
		tmpCurvePos.x = virPos.x; 
		// The added 90° puts z = 0 at the top of the drum, (x, radius + y, 0) plus origin. With
		// radius 100 and z about 157.1, the angle is 180°, which gives (x, 0, 100 + y).
		float radAngle = virPos.z / radius + Mathf.PI * 0.5f;
		float y = radius + virPos.y;
		tmpCurvePos.z = - Mathf.Cos(radAngle) * y;
		tmpCurvePos.y = Mathf.Sin(radAngle) * y;
		return tmpCurvePos + originPos;
	}
	
	public static Vector3 GetCurvePos(Vector3 virPos, out float radAngle){
		tmpCurvePos.x = virPos.x; 
		radAngle = virPos.z / radius + Mathf.PI * 0.5f;
		float y = radius + virPos.y;
		tmpCurvePos.z = - Mathf.Cos(radAngle) * y;
		tmpCurvePos.y = Mathf.Sin(radAngle) * y;
		// The out angle drops the 90° offset, so it equals z / radius in radians.
		radAngle -= Mathf.PI * 0.5f;
		return tmpCurvePos + originPos;
	}
	
	void Awake(){
		originPos = mOriginPos;
		radius = mRadius;
	}
	void Update(){
		originPos = mOriginPos;
		radius = mRadius;
	}
}
