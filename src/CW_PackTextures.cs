/*
 * Packs the source textures into one atlas. For each texture it keeps the UV rect and the
 * width/height ratio, which callers use to map and size their quads. Awake builds the atlas. Reset
 * destroys it, can reload the sources through the virtual loader, frees unused assets, and packs
 * again. The atlas is created 2048 square.
 */
using UnityEngine;

public class CW_PackTextures : MonoBehaviour {
    private const int ATLAS_SIZE = 2048;
	public Texture2D[] textures;
	Texture2D atlas;	
	Rect[] textureRects;
    float[] rectRatios;
	public bool isLoadTexturesFromResources;
	public Rect GetUVRect(int index){
		return textureRects[index];
	}
	public float GetRectRatio(int index){
		return rectRatios[index];
	}
	public Texture2D GetAtlasTexture(){
		return atlas;
	}
	public void Reset(int index = 0){
        // Anything still holding the old atlas must fetch the new one with GetAtlasTexture
        // afterwards, as CW_MeshFactory.UpdateAtlas does.
        DestroyImmediate(atlas);
        Resources.UnloadAsset(atlas);
        if (isLoadTexturesFromResources)
        {
            LoadTexturesFromResources(index);
        }
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        Initialize();
	}

    public virtual void LoadTexturesFromResources(int index)
    {

    }
	// ------------ Pre Setup ----------
	void Initialize(){
        atlas = new Texture2D(ATLAS_SIZE, ATLAS_SIZE, TextureFormat.ATC_RGBA8, true);
        atlas.filterMode = FilterMode.Point;
		// Rects come back in UV space, in the same order as textures, with 1 pixel of padding
		// between entries.
		textureRects = atlas.PackTextures(textures, 1);
        rectRatios = new float[textures.Length];
        for (int i = 0; i < textures.Length; i++)
        {
            // Width over height of each UV rect: a rect 0.5 wide and 0.25 tall gives 2.
            rectRatios[i] = textureRects[i].width / textureRects[i].height;
        }
    }

    void Awake()
    {
        Initialize();
    }
}
