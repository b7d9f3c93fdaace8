// Stand-in for the GameKit plug-in's GK_PlayerConnectionState (the game only keeps a field of it).
public enum GK_PlayerConnectionState
{
}
