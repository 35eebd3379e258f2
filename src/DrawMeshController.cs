/*
 * Draws up to 1050 sprites as the quads of one mesh that uses a single packed texture atlas. Awake
 * packs the textures and builds the mesh. If isUseRenderer is set, it binds the mesh to the
 * renderer and camera, then calls UpdateUvs. Callers create nodes with InitDrawNode, whose id is
 * the node's index in the list and also its quad slot. They change nodes through the SetNode
 * methods and must call UpdateUvs again before any change appears. Node positions are in virtual
 * units, with the view 768 units tall and its width following the screen aspect ratio.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrawMeshController : MonoBehaviour
{
	/// <summary>
	/// Fixed number of quad slots; UpdateUvs walks only these slots, so nodes with id 1050 or above
	/// are never drawn.
	/// </summary>
	const int QUAD_COUNT = 1050;
	const float manualHeight = 768f;
	
	public bool isUseRenderer = false;
	/// <summary>
	/// Set only in InitRenderer, so it stays 0 when isUseRenderer is off, and horizontal anchors
	/// then collapse to the centre.
	/// </summary>
	private float virtualWidth;
	
	public Texture2D[] textures;
	public Shader _shader;
	
	private Rect[] textureRects;
	private Mesh mesh;
	private Material material;
	
	private Vector3[] newVertices;
	private int[] newTriangles;
	private Color[] vertColors;
	private Vector2[] newUvs;
	private Color color;
	private Vector3[] vertsQuad;
	/// <summary>
	/// Random start position per slot, filled in InitMesh and reused by UpdateUvsRandom.
	/// </summary>
	private Vector3[] positions;
	
	private delegate void UpdateDelegate();
	private UpdateDelegate updateDelegate;
	
	public MeshFilter targetMeshFilter;
	public Renderer targetRenderer;
	public Camera targetCamera;
	
	// for update uv cache 
	private DrawNode node;
	
	// hashing uv index 
	private Dictionary<string, int> spriteNameDict = new Dictionary<string, int>();
	/// <summary>
	/// Each node's position in this list equals its id and its quad slot, so removing or reordering
	/// entries would shift nodes onto the wrong slots.
	/// </summary>
	private List<DrawNode> drawNodeList = new List<DrawNode>();
	/// <summary>
	/// Per-sprite state that UpdateUvs reads: position in virtual units, index into textures and
	/// textureRects, tint, scale and whether the sprite is drawn.
	/// </summary>
	public class DrawNode
	{
		public int id;
		public Vector3 position;
		public int index;
		public Color color;
		public Vector2 scale;
		public bool visible;
	}
	
	public float GetManualHeight() { return manualHeight; }
	public float GetVirtualWidth() { return virtualWidth; }
	public Material GetMaterial() { return material; }
	public Mesh GetMesh() { return mesh; }
	public List<DrawNode> GetNodeList() { return drawNodeList; }
		
	/////////////////////////////////////////////////////////////////////////////
	// init drawNode
	public DrawNode InitDrawNode(string key, bool _visible = false)
	{
		return InitDrawNode(this.GetSpriteIndexFromKey(key), _visible);
	}
	/// <summary>
	/// Appends a node at the origin with unit scale and gray tint, and its id is the list count
	/// before the add; for example, the third node created gets id 2.
	/// </summary>
	public DrawNode InitDrawNode(int _index, bool _visible = false)
	{
		DrawNode drawNode = new DrawNode();
		
		drawNode.id = this.drawNodeList.Count;
		drawNode.index = _index;
		drawNode.visible = _visible;
		drawNode.position = Vector3.zero;
		drawNode.scale = Vector3.one;
		drawNode.color = Color.gray;
		
		this.drawNodeList.Add(drawNode);
		
		return drawNode;
	}
	
	/// <summary>
	/// Maps a texture asset name to its index; an unknown name throws KeyNotFoundException.
	/// </summary>
	public int GetSpriteIndexFromKey(string key)
	{
		return spriteNameDict[key];
	}
	
	public Vector3 GetAnchorPos(int horAlign = 0, int verAlign = 0)
	{		
		// Each alignment is a multiple of half the view size, so -1, 0 and 1 give the left or
		// bottom edge, the centre, and the right or top edge. With width 1365.33 and height 768,
		// (1, -1) gives (682.67, -384).
		return Vector3.right * this.virtualWidth * horAlign * 0.5f + Vector3.up * manualHeight * verAlign * 0.5f;
	}
	
	public void SetNodePos(int _id, float _x, float _y, int horAlign = 0, int verAlign = 0)
	{
		// The offsets are added to the anchor point, so SetNodePos(id, -50, 20, 1, 0) places the
		// node 50 units left of the right edge and 20 units above the centre.
		drawNodeList[_id].position = GetAnchorPos(horAlign, verAlign) + Vector3.right * _x + Vector3.up * _y;
	}
	
	public void SetNodeScale (int _id, float _scale)
	{
		drawNodeList[_id].scale = Vector3.one * _scale;
	}
	public void SetNodeScale (int _id, Vector2 _scale)
	{
		// The z of 1 is dropped when the result is stored in the Vector2 scale field.
		drawNodeList[_id].scale = Vector3.right * _scale.x + Vector3.up * _scale.y + Vector3.forward;
	}
	
	public void SetNodeAlpha (int _id, float _alpha)
	{
		// DrawNode is a class, so this edits the stored colour in place; the mesh changes only
		// after UpdateUvs.
		drawNodeList[_id].color.a = _alpha;
	}
	
	public float GetSpriteWidth(int index) { return textures[index].width; }
	public float GetSpriteHeight(int index) { return textures[index].height; }
	
	private void LoadTextureFromResources(string path)
	{
		// Loads every asset under the Resources path and casts each one to Texture2D, so a
		// non-texture asset there throws InvalidCastException.
		Object[] textures = Resources.LoadAll(path);
		this.textures = new Texture2D[textures.Length];
		for(int i = 0; i < textures.Length; i++)
		{
			this.textures[i] = (Texture2D)textures[i];
		}
	}
	
	private void InitMesh()
	{
		Texture2D atlas = new Texture2D(1024, 1024);
		// PackTextures returns one normalised UV rect per texture in input order, so
		// textureRects[i] and textures[i] describe the same sprite; 1 is the padding in pixels.
		this.textureRects = atlas.PackTextures(this.textures, 1);
		
		// init uv hashing
		spriteNameDict.Clear();
		for(int i = 0; i < textures.Length; i++)
		{
			// Texture names must be unique, because Dictionary.Add throws on a repeated key.
			spriteNameDict.Add(textures[i].name, i);
		}	
		
		this.material = new Material(this._shader == null ? Shader.Find("Transparent/Vertex Colored") : _shader);
		this.material.SetTexture("_MainTex", atlas);
		this.material.SetColor("_Color", Color.white);
		
		this.mesh = new Mesh();
		
		this.newVertices = new Vector3[QUAD_COUNT * 4];
		this.newTriangles = new int[QUAD_COUNT * 6];
		this.vertColors = new Color[QUAD_COUNT * 4];
		this.newUvs = new Vector2[QUAD_COUNT * 4];
		this.vertsQuad = new Vector3[4];
		this.positions = new Vector3[QUAD_COUNT];
		
		this.color = Color.gray;
		
		for (int i = 0; i < QUAD_COUNT; i++)
		{
			// Slots cycle through the packed sprites by i modulo the count, which needs at least
			// one texture.
			Rect rect = this.textureRects[i % this.textureRects.Length];
			int uvOffset = i * 4;
			
			// Vertex order is top-left, bottom-left, top-right, bottom-right; UV y grows upward,
			// so the top vertices take rect.y + rect.height.
			this.newUvs[uvOffset + 0] = new Vector2(rect.x, rect.y + rect.height);
			this.newUvs[uvOffset + 1] = new Vector2(rect.x, rect.y);
            this.newUvs[uvOffset + 2] = new Vector2(rect.x + rect.width, rect.y + rect.height);
            this.newUvs[uvOffset + 3] = new Vector2(rect.x + rect.width, rect.y);
			
			float w = this.textures[i % this.textures.Length].width;
			float h = this.textures[i % this.textures.Length].height;
			
			this.vertsQuad[0] = new Vector3(-w * 0.5f, h * 0.5f, 0);
			this.vertsQuad[1] = new Vector3(-w * 0.5f, -h * 0.5f, 0);
			this.vertsQuad[2] = new Vector3(w * 0.5f, h * 0.5f, 0);
			this.vertsQuad[3] = new Vector3(w * 0.5f, -h * 0.5f, 0);
			
			// Random x and y in pixels within half the screen size either side of zero, and z from
			// 0 to 100; the UpdateUvs call in Awake then overwrites these vertices.
			this.positions[i] = new Vector3(Random.Range((float)(-Screen.width / 2), (float)(Screen.width / 2)),
								 Random.Range((float)(-Screen.height / 2), (float)(Screen.height / 2)),
								 Random.Range(0f, 100f));
			
			int offset = i * 4;
			
			this.newVertices[offset + 0] = positions[i] + vertsQuad[0];
			this.newVertices[offset + 1] = positions[i] + vertsQuad[1];
			this.newVertices[offset + 2] = positions[i] + vertsQuad[2];
			this.newVertices[offset + 3] = positions[i] + vertsQuad[3];
			
			this.vertColors[offset + 0] = color;
			this.vertColors[offset + 1] = color;
			this.vertColors[offset + 2] = color;
			this.vertColors[offset + 3] = color;
			
			int triangleOffset = i * 6;
			
			// Triangles (0,2,1) and (1,2,3) wind clockwise for a camera looking along +z, which
			// Unity renders as front faces.
			this.newTriangles[triangleOffset + 0] = offset + 0;
			this.newTriangles[triangleOffset + 1] = offset + 2;
			this.newTriangles[triangleOffset + 2] = offset + 1;
			this.newTriangles[triangleOffset + 3] = offset + 1;
			this.newTriangles[triangleOffset + 4] = offset + 2;
			this.newTriangles[triangleOffset + 5] = offset + 3;	
		}
		
		// Vertices go in before triangles, because Unity checks triangle indices against the
		// current vertex count.
		this.mesh.Clear();
		this.mesh.vertices = this.newVertices;
		this.mesh.colors = this.vertColors;
		this.mesh.uv = this.newUvs;
		this.mesh.normals = new Vector3[QUAD_COUNT * 4];
		this.mesh.triangles = this.newTriangles;
		this.mesh.RecalculateNormals();
	}
	
	private void InitRenderer()
	{
		this.targetMeshFilter.mesh = this.mesh;
		this.targetRenderer.material = this.material;
		
		// location & scale
		this.targetRenderer.transform.localScale = Vector3.one * 0.02f;
		
		// orthographic setting 
		this.targetCamera.orthographic = true;
		// Half the view height in world units is 768 * 0.01 = 7.68, matching 768 mesh units * 0.02
		// scale = 15.36 units over the full height.
		this.targetCamera.orthographicSize = manualHeight * 0.01F;
		
		// aspect ratio (?:1)
		this.virtualWidth = Screen.width / (float)Screen.height * manualHeight;
	}
	
	/////////////////////////////////////////////////////////////////////////////
	// dummy data
	private void DummyData()
	{
		this.drawNodeList.Add(InitDrawNode(0, true));
		
		updateDelegate += delegate {
			// Each frame, places node 0 at the anchor given by the rounded testPos, applies
			// testScale and rebuilds the mesh, so the test fields act live.
			this.drawNodeList[0].position = GetAnchorPos(Mathf.RoundToInt(testPos.x), Mathf.RoundToInt(testPos.y));
			this.drawNodeList[0].scale = testScale;
			UpdateUvs();
		};
	}
	
	/////////////////////////////////////////////////////////////////////////////
	// unity initial methods
	void Awake ()
	{
		// InitMesh creates the mesh and material that InitRenderer binds, and the UpdateUvs call
		// afterwards hides every slot, since no nodes exist yet.
		this.InitMesh();
		if (this.isUseRenderer)
			this.InitRenderer();
		
		// init update uvs
		UpdateUvs();
	}
	
	void OnDestroy ()
	{
		this.updateDelegate = null;
		Destroy(this.material.mainTexture);
		Destroy(this.material);
		Destroy(this.mesh);
	}

	void OnDisable ()
	{
	
	}
	
	void OnEnable ()
	{

	}
	
	void Update ()
	{
		if(updateDelegate != null)
		{
			updateDelegate();
		}
	}

	public Vector3 testPos = Vector3.zero;
	public Vector3 testScale = Vector3.one;
	
	////////////////////////////////////////////
	// animated by test code
	private void UpdateColors()
	{
		for (int i = 0; i < QUAD_COUNT; i++)
		{
			int offset = i * 4;
			color.r = Random.Range(0.0f, 1.0f);
			color.g = Random.Range(0.0f, 1.0f);
			color.b = Random.Range(0.0f, 1.0f);
			
			this.vertColors[offset + 0] = color;
			this.vertColors[offset + 1] = color;
			this.vertColors[offset + 2] = color;
			this.vertColors[offset + 3] = color;
		}
		
		this.mesh.colors = this.vertColors;
	}
	
	public void UpdateUvs()
	{
		vertsQuad = new Vector3[4];
		
		for (int i = 0; i < QUAD_COUNT; i++)
		{
			int offset = i * 4;
			
			// Slots with no node, and invisible nodes below, are moved 100000 units down and
			// coloured clear, so they fall outside the view.
			if (i >= drawNodeList.Count)
			{
				this.newVertices[offset + 0] = -Vector3.up * 100000f;
				this.newVertices[offset + 1] = -Vector3.up * 100000f;
				this.newVertices[offset + 2] = -Vector3.up * 100000f;
				this.newVertices[offset + 3] = -Vector3.up * 100000f;
				
				this.vertColors[offset + 0] = Color.clear;
				this.vertColors[offset + 1] = Color.clear;
				this.vertColors[offset + 2] = Color.clear;
				this.vertColors[offset + 3] = Color.clear;
			}
			else
			{
				if(!this.drawNodeList[i].visible)
				{
					this.newVertices[offset + 0] = -Vector3.up * 100000f;
					this.newVertices[offset + 1] = -Vector3.up * 100000f;
					this.newVertices[offset + 2] = -Vector3.up * 100000f;
					this.newVertices[offset + 3] = -Vector3.up * 100000f;
					
					this.vertColors[offset + 0] = Color.clear;
					this.vertColors[offset + 1] = Color.clear;
					this.vertColors[offset + 2] = Color.clear;
					this.vertColors[offset + 3] = Color.clear;
					continue;
				}
				
				this.node = this.drawNodeList[i];
				this.vertColors[offset + 0] = this.node.color;
				this.vertColors[offset + 1] = this.node.color;
				this.vertColors[offset + 2] = this.node.color;
				this.vertColors[offset + 3] = this.node.color;
			
				int index = this.node.index;
				// The node's index selects both the atlas rect and the source texture size.
				Rect rect = this.textureRects[index];
				
				int uvOffset = i * 4;
				
				this.newUvs[uvOffset + 0] = new Vector2(rect.x, rect.y + rect.height);
				this.newUvs[uvOffset + 1] = new Vector2(rect.x, rect.y);
	            this.newUvs[uvOffset + 2] = new Vector2(rect.x + rect.width, rect.y + rect.height);
	            this.newUvs[uvOffset + 3] = new Vector2(rect.x + rect.width, rect.y);
				
				float w = this.textures[index].width;
				float h = this.textures[index].height;
				
				// Half extents are multiplied by the node scale, and z carries the slot number;
				// for example, a 64-pixel texture at scale 2 spans 128 units centred on the node.
				this.vertsQuad[0] = new Vector3(-w * 0.5f * this.node.scale.x,		h * 0.5f * this.node.scale.y, i);
				this.vertsQuad[1] = new Vector3(-w * 0.5f * this.node.scale.x,		-h * 0.5f * this.node.scale.y, i);
				this.vertsQuad[2] = new Vector3(w * 0.5f * this.node.scale.x,		h * 0.5f * this.node.scale.y, i);
				this.vertsQuad[3] = new Vector3(w * 0.5f * this.node.scale.x,		-h * 0.5f * this.node.scale.y, i);
				
				this.newVertices[offset + 0] = this.node.position + vertsQuad[0];
				this.newVertices[offset + 1] = this.node.position + vertsQuad[1];
				this.newVertices[offset + 2] = this.node.position + vertsQuad[2];
				this.newVertices[offset + 3] = this.node.position + vertsQuad[3];
			}
		}

		// Triangles are not re-sent, because the slot count and index layout from InitMesh never
		// change.
		this.mesh.vertices = this.newVertices;
		this.mesh.colors = this.vertColors;
		this.mesh.uv = this.newUvs;
	}
	
	private void UpdateUvsRandom()
	{
		vertsQuad = new Vector3[4];
		
		for (int i = 0; i < QUAD_COUNT; i++)
		{
			// Ignores the node list: each slot gets a random sprite, drawn in gray at its stored
			// random position.
			int index = Random.Range(0, this.textures.Length);
			Rect rect = this.textureRects[index];
			
			int uvOffset = i * 4;
			
			this.newUvs[uvOffset + 0] = new Vector2(rect.x, rect.y + rect.height);
			this.newUvs[uvOffset + 1] = new Vector2(rect.x, rect.y);
            this.newUvs[uvOffset + 2] = new Vector2(rect.x + rect.width, rect.y + rect.height);
            this.newUvs[uvOffset + 3] = new Vector2(rect.x + rect.width, rect.y);
			
			float w = this.textures[index].width;
			float h = this.textures[index].height;
			
			this.vertsQuad[0] = new Vector3(-w * 0.5f, h * 0.5f, 0);
			this.vertsQuad[1] = new Vector3(-w * 0.5f, -h * 0.5f, 0);
			this.vertsQuad[2] = new Vector3(w * 0.5f, h * 0.5f, 0);
			this.vertsQuad[3] = new Vector3(w * 0.5f, -h * 0.5f, 0);
			
			int offset = i * 4;
			
			this.newVertices[offset + 0] = positions[i] + vertsQuad[0];
			this.newVertices[offset + 1] = positions[i] + vertsQuad[1];
			this.newVertices[offset + 2] = positions[i] + vertsQuad[2];
			this.newVertices[offset + 3] = positions[i] + vertsQuad[3];
			
			this.vertColors[offset + 0] = Color.gray;
			this.vertColors[offset + 1] = Color.gray;
			this.vertColors[offset + 2] = Color.gray;
			this.vertColors[offset + 3] = Color.gray;
		}

		this.mesh.vertices = this.newVertices;
		this.mesh.colors = this.vertColors;
		this.mesh.uv = this.newUvs;
	}
}
