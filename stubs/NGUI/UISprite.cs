// Stand-in for NGUI's UISprite: a sprite widget named from its atlas.
public class UISprite : UIWidget
{
	public string spriteName = "";
	public UIAtlas atlas;
	public float fillAmount = 1f;
}
