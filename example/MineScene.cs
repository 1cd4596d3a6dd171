// The host's builder of the Mine scene.
public static class MineScene
{
    public static void Build()
    {
        var game = Make.Managers();
    }
}
