// Scene 0: the lobby.
public static class Lobby
{
	public static void Build() { }
}
