// The host's builder of the Game scene (the island).
public static class IslandScene
{
    public static void Build()
    {
        var game = Make.Managers();
    }
}
