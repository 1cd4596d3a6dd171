// The host's builder of the Mine scene: the Game managers with the island's player, camera rig and notebook
// cover, on a ground at the island's coordinates, since the player keeps the position it entered at
// (Game.LoadMap has set state.map to mine and saved before loading it).
using UnityEngine;

public static partial class MineScene
{
    public static void Build()
    {
        var game = Make.Managers();
        IslandScene.Common(game, new Vector3(400, 1, 400));
        var canvas = game.hud.transform.parent;
        Notebook(game, canvas);
        Rides(game, canvas);
    }

    static partial void Notebook(Game game, Transform canvas);
    static partial void Rides(Game game, Transform canvas);
}
