/*
 * After its camera renders, draws one quad over the whole view. The material is built on first use
 * from Unity's internal coloured shader, with OneMinusDstColor source blending and an Always depth
 * test.
 */
using UnityEngine;

public class GL_Example : MonoBehaviour {
	public Material mat;
	
	public void OnPostRender () {
		if ( !mat ) {
			var shader = Shader.Find( "Hidden/Internal-Colored" );
			mat = new Material( shader );
			mat.hideFlags = HideFlags.HideAndDontSave;

			mat.SetInt( "_SrcBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusDstColor );
			mat.SetInt( "_DstBlend", 0 );
			mat.SetInt( "_Cull", 0 );
			mat.SetInt( "_ZWrite", 0 );
			mat.SetInt( "_ZTest", (int)UnityEngine.Rendering.CompareFunction.Always );
		}
		
		GL.PushMatrix();
		// LoadOrtho maps 0 to 1 onto the viewport, so the corners (0,0) to (1,1) cover the full
		// screen.
		GL.LoadOrtho();

		mat.SetPass( 0 );
		GL.Begin( GL.QUADS );

		GL.Vertex3( 0, 0, 0 );
		GL.Vertex3( 1, 0, 0 );
		GL.Vertex3( 1, 1, 0 );
		GL.Vertex3( 0, 1, 0 );

		GL.End();
		GL.PopMatrix();
	}
}
