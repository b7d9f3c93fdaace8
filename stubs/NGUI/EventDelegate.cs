// Stand-in for NGUI's EventDelegate: only its Callback type, which tweens take for their end.
public class EventDelegate
{
	public delegate void Callback();
}
