// Scenes 3 and 4: the stages.
public static class Stage
{
	public static void Build() { }
}
