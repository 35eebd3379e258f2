// Stand-in for the NGUI widget library: widgets that keep colour, alpha, depth, size, text, sprite and
// texture; MakePixelPerfect sizes a widget to its art. A click is the host sending OnClick to the button's GameObject.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public virtual float alpha { get; set; } = 1f;
}

public class UIWidget : UIRect
{
	Color colorValue = Color.white;
	public Color color { get { return colorValue; } set { colorValue = value; } }
	public override float alpha { get { return colorValue.a; } set { colorValue.a = value; } }
	public int depth { get; set; }
	public int width { get; set; } = 100;
	public int height { get; set; } = 100;
	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public string text { get; set; } = "";
}

public class UIBasicSprite : UIWidget { }

public class UI2DSprite : UIBasicSprite
{
	public Sprite sprite2D { get; set; }
	public override void MakePixelPerfect()
	{
		if (sprite2D != null && sprite2D.texture != null) { width = sprite2D.texture.width; height = sprite2D.texture.height; }
	}
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture { get; set; }
	public override void MakePixelPerfect()
	{
		if (mainTexture != null) { width = mainTexture.width; height = mainTexture.height; }
	}
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}

public class UICamera : MonoBehaviour
{
	public delegate void OnScreenResize();
	public static OnScreenResize onScreenResize;

	/// <summary>Host API: the screen changed size, as NGUI's camera reports it.</summary>
	public static void ScreenResized()
	{
		if (onScreenResize != null) onScreenResize();
	}
}
