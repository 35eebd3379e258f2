/*
 * Replaces the packer's sources with the theme's ground pair from Resources: the centre texture in
 * slot 0 and the side texture in slot 1, the slots the ground generator reads.
 */
using UnityEngine;

public class CW_PackTextures_Ground : CW_PackTextures {

    public override void LoadTexturesFromResources(int index)
    {
        for (int i = 0; i < textures.Length; i++)
        {
            Resources.UnloadAsset(textures[i]);
        }
        textures = new Texture2D[2];
        // The theme index is written with two digits, so 3 becomes 03.
        textures[0] = (Texture2D)Resources.Load(string.Format("GroundTexture/Ground_Cen_{0}", index.ToString("d2")));
        textures[1] = (Texture2D)Resources.Load(string.Format("GroundTexture/Ground_Side_{0}", index.ToString("d2")));
    }
}
