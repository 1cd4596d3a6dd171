// The notebook's map page in the mine: no camps listed, only the button that leads back out to the island.
using UnityEngine;

public static partial class MineScene
{
    static partial void Notebook(Game game, Transform canvas)
    {
        var map = IslandScene.Map(canvas, true);
        IslandScene.Chain(game.menuWindow, map);
        game.mapWindow = map;
    }
}
