/*
 * Paints a ground texture whose top edge follows a Bezier curve and builds a matching mesh
 * collider, once, in Start. CompileTexture tiles or resamples the source into a new texture, makes
 * every pixel above the curve transparent, and samples the curve about every 5% of the width as
 * collider nodes in world coordinates. It then shows the texture, hides the curve group, closes
 * the node line with two points far below, hands it to PlatformMeshCollider, and finally moves the
 * parent and the collider in CorrectPosition. The curve is deactivated right after the loop, so
 * all sampling has to happen inside it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SetPixelBezier : MonoBehaviour 
{
    const int COLLIDER_EDGE_AMOUNT = 20;
    const float COLLIDER_OFFSET_Y = -0.1f;
    const float COLLIDER_OFFSET_X = -2.5f;

	public Texture2D sourceTexture;
	public int tileX = 4;
	public int tileY = 4;
    public Jalratra_BezierCurveGroup sourceBezierCurveGroup;

    public bool isOverrideTexSize = true;
    public int overrideTexWidth = 256;
    public int overrideTextHeight = 256;

    Texture2D _texture;

    public PlatformMeshCollider platformMeshCollider;

    List<Vector2> meshColliderNodeList = new List<Vector2>();

 

    void CompileTexture()
	{
		// The source must be RGBA32; otherwise no texture or collider is made.
		if(sourceTexture.format!=TextureFormat.RGBA32)
		{
			Debug.LogError("sourceTexture format is not RGBA32");
			return;
		}
        int texWidth = sourceTexture.width * tileX;
        int texHeight = sourceTexture.height * tileY;

        // The ratios map target pixels back to the tiled size: a 64-pixel source tiled 4 times is
        // 256 wide, and an override of 128 gives xRatio 0.5, so target x 10 reads tiled x 20,
        // which wraps to source x 20.
        float xRatio=(float)overrideTexWidth/texWidth;
		float yRatio=(float)overrideTextHeight/texHeight;
       _texture = isOverrideTexSize ? new Texture2D(overrideTexWidth, overrideTextHeight) : new Texture2D(texWidth, texHeight);
		_texture.filterMode = FilterMode.Point;
		Color col=Color.white;

        meshColliderNodeList.Clear();
        float platformLength = 0.05f;
        float nextEdgePos = -1f;


        // The position is shifted down by half the y scale and back along z by half the x scale,
        // giving the corner that node positions are measured from; the x scale runs along world z.
        Vector3 posOffset = transform.position - Vector3.up*transform.localScale.y*0.5f-Vector3.forward*transform.localScale.x*0.5f;
        for (int x = 0; x < _texture.width; x++)
		{
			for (int y = 0; y < _texture.height; y++)
			{
                col = sourceTexture.GetPixel(
                    ((isOverrideTexSize ? Mathf.RoundToInt(x/xRatio):x)) % sourceTexture.width, 
                    (isOverrideTexSize ? Mathf.RoundToInt(y / yRatio) : y)
                    % sourceTexture.height
                    );

                float bezierCalcX = (float)x / _texture.width;
                float upToBezierDistance = sourceBezierCurveGroup.GetBezierPointScaled(bezierCalcX).y;

                // The curve y plus 0.5 is read as a fraction of the height: a curve y of 0.1 cuts
                // a 256-high texture at 153.6, which leaves rows 154 and up transparent.
                upToBezierDistance += 0.5f;
                // nextEdgePos starts at -1, so the first column always adds a node. After that, a
                // node is added each time x passes the next step of 0.05, and the very last pixel
                // adds one more at the right edge.
                if (bezierCalcX > nextEdgePos || (x == _texture.width - 1 && y == _texture.height-1))
                {
                    meshColliderNodeList.Add(new Vector2(bezierCalcX * transform.localScale.x + posOffset.z, upToBezierDistance * transform.localScale.y + posOffset.y + COLLIDER_OFFSET_Y));

                    if (nextEdgePos < 0)
                    {
                        nextEdgePos = platformLength;
                        
                    }
                    else
                    {
                        nextEdgePos += platformLength;
                    }

                }

                float yBezier = upToBezierDistance * _texture.height;


                if (y > yBezier)
			    {
			        col.a = 0;
			    }
			    _texture.SetPixel(x, y, col);
			}	
		}
		_texture.Apply();
		GetComponent<Renderer>().material.mainTexture = _texture;
		GetComponent<Renderer>().enabled=true;
		sourceBezierCurveGroup.gameObject.SetActive(false);


	    // Points 100 units below the two ends close the line downward, so the strip covers the
	    // whole depth under the surface.
	    Vector2 firstPoint = new Vector2(meshColliderNodeList[0].x, meshColliderNodeList[0].y - 100f);
        Vector2 lastPoint = new Vector2(meshColliderNodeList[meshColliderNodeList.Count - 1].x, meshColliderNodeList[meshColliderNodeList.Count - 1].y - 100f);

        meshColliderNodeList.Insert(0, firstPoint);
        meshColliderNodeList.Add(lastPoint);

        platformMeshCollider.CreateMeshColliderFrom2DPos(meshColliderNodeList);

        CorrectPosition();
    }

    void CorrectPosition()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = pos;


        // Requires the object to have a parent.
        pos = transform.parent.localPosition;
        pos.x = COLLIDER_OFFSET_X;
        transform.parent.localPosition = pos;


        pos = platformMeshCollider.transform.localPosition;
        pos.x = 2.5f;
        pos.z = -transform.parent.localPosition.z;
        pos.y = pos.y - transform.parent.localPosition.y;
        platformMeshCollider.transform.localPosition = pos;
    }

    // Use this for initialization
    void Start () 
	{
		CompileTexture();
	}
}
