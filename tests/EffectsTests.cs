using ActionSystem;
using UnityEngine;
using WorldGrids;
using Xunit;

public class EffectsTests
{
    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Frame();
    }

    [Fact]
    public void SequenceEasesAPropertyThenWaitsThenCalls()
    {
        GameObject mover = new GameObject("mover");
        float value = 0f;
        bool called = false;
        ActionSequence seq = new ActionSequence(false);
        seq.AddAction(new ActionProperty<float>(new Property<float>(() => value, v => value = v), 10f, 1.0, new SampleCurve<float>(Ease.QuadIn)));
        seq.AddAction(new ActionDelay(0.5));
        seq.AddAction(new ActionCall(() => called = true));
        mover.GetActions().AddAction(seq);

        Frames(31);
        Assert.InRange(value, 2.4f, 2.6f);
        Frames(40);
        Assert.Equal(10f, value);
        Assert.False(called);
        Frames(30);
        Assert.True(called);
    }

    [Fact]
    public void DelayedColourReachesEachTileAfterItsDelay()
    {
        GameObject grid = new GameObject("grid");
        WorldGridAnchor anchor = grid.AddComponent<WorldGridAnchor>();
        anchor.Name = "DemoGrid";
        anchor.Width = 2;
        anchor.Height = 2;
        grid.AddComponent<DEMO_GridDelayedChangeColor>().Delay = 0.5f;
        SpriteRenderer first = Tile(grid, 0, 0), last = Tile(grid, 1, 1);
        Engine.Frame();

        // Iterating right then up, cell (x, y) waits (x * 2 + y) * 0.5 s.
        EventSystem.DispatchEvent(grid, "DoIterate");
        Assert.NotEqual(Color.white, first.color);
        Frames(80);
        Assert.Equal(Color.white, last.color);
        Frames(20);
        Assert.Equal(first.color, last.color);
    }

    static SpriteRenderer Tile(GameObject grid, int x, int y)
    {
        GameObject go = new GameObject("tile");
        WorldGridTile tile = go.AddComponent<WorldGridTile>();
        tile.GridAnchorObject = grid;
        tile.GridCoord = new Vector2(x, y);
        go.AddComponent<TileDelayedEventForwarder>().target = go;
        go.AddComponent<DEMO_TileChangeColor>();
        return go.AddComponent<SpriteRenderer>();
    }
}
