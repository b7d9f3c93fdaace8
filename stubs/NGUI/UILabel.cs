// Stand-in for NGUI's UILabel: keeps the text the game writes so the host can print it.
public class UILabel : UIWidget
{
	public string text = "";
}
