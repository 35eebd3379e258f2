/*
 * Owns one dynamic mesh made of a fixed number of quads and edits it in stages. A SetInternal call
 * fills a four-entry vertex or UV cache. ApplyVert or ApplyUV copies that cache into the chosen
 * quad's slot in the full arrays. ApplyMesh uploads the arrays to the mesh. Awake creates the
 * caches, and SetupMesh must run before any Apply to size the arrays and build the triangles.
 * Generators share the factory, so each SetInternal should be followed by its Apply before
 * anything else refills the cache.
 */
using UnityEngine;

public class CW_MeshFactory : MonoBehaviour {

	public CW_PackTextures packTextures;
	[HideInInspector]
	public Vector3 QUAD_NORMAL = Vector3.up;
	public MeshFilter _meshFilter;
	public MeshRenderer _renderer;
	public Material _material;
	Mesh mMesh;
	private int QUAD_COUNT;
	public void SetMatColor(Color col){
		_material.SetColor("_Color", col);
	}
    void Initialize()
    {
        QUAD_NORMAL = Vector3.up;
        cacheVerts = new Vector3[4];
        cacheUVs = new Vector2[4];
        cacheRect = new Rect();
    }

    Vector3[] cacheVerts;
    Vector2[] cacheUVs;

	public void SetInternalVertBlank(){
        // A hidden quad is moved 100000 units up, so it goes out of view without changing the mesh
        // size.
        cacheVerts[0] = Vector3.up * 100000;
        cacheVerts[1] = Vector3.up * 100000;
        cacheVerts[2] = Vector3.up * 100000;
        cacheVerts[3] = Vector3.up * 100000;
	}
	/// <summary>
	/// Takes the two edge points at z minus and plus half of scale and bends them with GetCurvePos.
	/// Each point is then widened in x by half of scale times textureRatio. Example: scale 10 and
	/// ratio 1 give a 10 by 10 patch spanning z-5..z+5 and x-5..x+5 before curving.
	/// </summary>
	public void SetInternalVertCurve(Vector3 pos, float textureRatio, float scale){
		scale *= 0.5f;
		Vector3 p1 = CW_PosConverter.GetCurvePos(pos - Vector3.forward * scale);
		Vector3 p2 = CW_PosConverter.GetCurvePos(pos + Vector3.forward * scale);
        // Vertex order is near-left, near-right, far-left, far-right, which matches the UV corners
        // and the triangle indices.
        cacheVerts[0] = p1;
        cacheVerts[0].x -= scale * textureRatio;
        cacheVerts[1] = p1;
        cacheVerts[1].x += scale * textureRatio;
        cacheVerts[2] = p2;
        cacheVerts[2].x -= scale * textureRatio;
        cacheVerts[3] = p2;
        cacheVerts[3].x += scale * textureRatio;
	}
	/// <summary>
	/// Builds a flat quad with no curve: with isHor it lies in the XZ plane, otherwise in the XY
	/// plane.
	/// </summary>
	public void SetInternalVert(bool isHor, Vector3 pos, float textureRatio, float scale){
		scale *= 0.5f;
		if (isHor){
            cacheVerts[0] = pos;
            cacheVerts[0].x -= scale * textureRatio;
            cacheVerts[0].z -= scale;
            cacheVerts[1] = pos;
            cacheVerts[1].x += scale * textureRatio;
            cacheVerts[1].z -= scale;
            cacheVerts[2] = pos;
            cacheVerts[2].x -= scale * textureRatio;
            cacheVerts[2].z += scale;
            cacheVerts[3] = pos;
            cacheVerts[3].x += scale * textureRatio;
            cacheVerts[3].z += scale;
		}else{
            cacheVerts[0] = pos;
            cacheVerts[0].x -= scale * textureRatio;
            cacheVerts[0].y -= scale;
            cacheVerts[1] = pos;
            cacheVerts[1].x += scale * textureRatio;
            cacheVerts[1].y -= scale;
            cacheVerts[2] = pos;
            cacheVerts[2].x -= scale * textureRatio;
            cacheVerts[2].y += scale;
            cacheVerts[3] = pos;
            cacheVerts[3].x += scale * textureRatio;
            cacheVerts[3].y += scale;
		}
	}

	public void ApplyVert(int qIndex){
		// Negative indices, which the pool returns when it is empty, are ignored.
		if (qIndex < 0) return;
		for (int i = 0; i < 4; i++) {    
			// Quad q owns vertices 4q to 4q+3; for example, quad 2 uses vertices 8 to 11.
			newVert[i + 4 * qIndex] = cacheVerts[i];
		}
	}
	
	Rect cacheRect;
	
	public void SetInternalUV(int texIndex){
		cacheRect = packTextures.GetUVRect(texIndex);
        // The UV corners follow the vertex order: min x and min y first, max x and max y last.
        cacheUVs[0] = new Vector2(cacheRect.x, cacheRect.y);
        cacheUVs[1] = new Vector2(cacheRect.x + cacheRect.width, cacheRect.y);
        cacheUVs[2] = new Vector2(cacheRect.x, cacheRect.y + cacheRect.height);
        cacheUVs[3] = new Vector2(cacheRect.x + cacheRect.width, cacheRect.y + cacheRect.height);
	}
	
	public void ApplyUV(int qIndex){
		if (qIndex < 0) return;
		for (int i = 0; i < 4; i++) {    
			newUV[i + 4 * qIndex] = cacheUVs[i];
		}
	}
	
	public void ApplyMesh(){
		mMesh.uv = newUV;
		mMesh.vertices = newVert;		
		for (int i = 0; i < newNormals.Length; i++) {
			newNormals[i] = QUAD_NORMAL;
		}
		mMesh.normals = newNormals;
		// Bounds are recomputed because parked quads and moved quads change the extent of the
		// mesh.
		mMesh.RecalculateBounds();		
	}
	
	Vector3[] newVert;
	Vector3[] newNormals;
	Vector2[] newUV;

    public Mesh CreateSingleQuadMesh()
    {
        // Despite its name, this builds all QUAD_COUNT quads at once, each parked hidden.
        newVert = new Vector3[4 * QUAD_COUNT];
        newUV = new Vector2[4 * QUAD_COUNT];

        for (int i = 0; i < newVert.Length; i++)
            newVert[i] = Vector3.up * 100000;

        int[] tri = new int[6 * QUAD_COUNT];

        int triIndex = 0;
        int vertIndex = 0;
        for (int i = 0; i < QUAD_COUNT; i++)
        {
            triIndex = i * 6;
            vertIndex = i * 4;
            // Two triangles per quad, (0,3,1) and (0,2,3); quad 2 fills triangle entries 12 to 17
            // with vertices 8 to 11.
            tri[triIndex + 0] = 0 + vertIndex;
            tri[triIndex + 1] = 3 + vertIndex;
            tri[triIndex + 2] = 1 + vertIndex;
            tri[triIndex + 3] = 0 + vertIndex;
            tri[triIndex + 4] = 2 + vertIndex;
            tri[triIndex + 5] = 3 + vertIndex;
        }

        Mesh newMesh = new Mesh();
        newMesh.vertices = newVert;
        newMesh.triangles = tri;
        newMesh.uv = newUV;
        newNormals = new Vector3[newVert.Length];
        for (int i = 0; i < newNormals.Length; i++)
            newNormals[i] = QUAD_NORMAL;
        newMesh.normals = newNormals;
        newMesh.Optimize();

        return newMesh;
    }

	public void SetupMesh(int quadCount){
		QUAD_COUNT = quadCount;
		mMesh = CreateSingleQuadMesh();
		_meshFilter.mesh = mMesh;
		mMesh.name = "myMesh";
		// Takes the atlas that CW_PackTextures built in Awake, so that must already have run.
		_material.SetTexture("_MainTex", packTextures.GetAtlasTexture());
		_material.SetColor("_Color", Color.white);
		_renderer.material = _material;
	}
    public void UpdateAtlas(int index)
    {
        // Reset destroys the old atlas, so the material has to be pointed at the newly built
        // texture.
        packTextures.Reset(index);
        _material.SetTexture("_MainTex", packTextures.GetAtlasTexture());
    }
    void Awake()
    {
        Initialize();
    }
}
