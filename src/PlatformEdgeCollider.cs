/*
 * Gives the edge collider a fixed closed outline when the object starts: a square of side one
 * centred on the local origin, with the first corner repeated at the end so the edge closes on
 * itself.
 */
using UnityEngine;

public class PlatformEdgeCollider : MonoBehaviour {

	public EdgeCollider2D edgeCollider;
	public Jalratra_BezierCurveGroup sourceBezierCurveGroup;
	public int numberOfPoint = 20;

	// Use this for initialization
	void Start () 
    {
        Vector2[] edgePool = new Vector2[numberOfPoint];
	    for (int i = 0; i < numberOfPoint; i++)
	    {
	        // Samples run from t = 0 up to (numberOfPoint-1)/numberOfPoint, so t = 1 is never
	        // reached; the curve's z becomes the 2D x.
	        Vector3 bezierPos=sourceBezierCurveGroup.GetBezierPointScaled(i*1f/numberOfPoint);
            edgePool[i] =  Vector2.right * bezierPos.z + Vector2.up * bezierPos.y;
	    }
        edgePool = new Vector2[5];
	    edgePool[0] = new Vector2(-0.5f, -0.5f);
        edgePool[1] = new Vector2(0.5f, -0.5f);
        edgePool[2] = new Vector2(0.5f, 0.5f);
        edgePool[3] = new Vector2(-0.5f, 0.5f);
        edgePool[4] = new Vector2(-0.5f, -0.5f);
        edgeCollider.points = edgePool;

	}
}
