// The prefabs and animator controllers the editor would hold, registered under their Resources paths.
public static class Prefabs
{
	public static void Register() { }
}
