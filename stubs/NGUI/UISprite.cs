// Stand-in for NGUI's UISprite: keeps the sprite name the game writes so the host can print it.
public class UISprite : UIWidget
{
	public string spriteName;
}
