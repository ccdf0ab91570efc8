/*
 * Advances time only through Engine.Frame and checks timed effects by frame count: a chained
 * action sequence, delayed colour changes across a grid, grid lookup by name, scaling under a
 * mirrored parent, an audio fade, and snapshot replacement. Each test builds its own objects.
 */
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
        // Attaching the sequence to mover's action list is what lets the frames below advance it.
        mover.GetActions().AddAction(seq);

        Frames(31);
        // QuadIn covers t squared of the distance, so at half the one-second duration the value is
        // 10 × 0.25 = 2.5.
        Assert.InRange(value, 2.4f, 2.6f);
        Frames(40);
        Assert.Equal(10f, value);
        // The value has arrived at 10, but the 0.5 s delay before the call has not yet run out.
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
        // The first tile, at delay 0, changed at once. The last tile waits (1·2 + 1) × 0.5 = 1.5
        // s, so it is still white after these frames, and 20 more frames bring it to the first
        // tile's colour.
        Frames(80);
        Assert.Equal(Color.white, last.color);
        Frames(20);
        Assert.Equal(first.color, last.color);
    }

    [Fact]
    public void RenamingAUsersGridFindsTheNewGridAndAnchor()
    {
        GameObject first = new GameObject("first"), second = new GameObject("second");
        first.AddComponent<WorldGridAnchor>().Name = "RenameFirst";
        second.AddComponent<WorldGridAnchor>().Name = "RenameSecond";
        UsesWorldGrid user = new GameObject("user").AddComponent<UsesWorldGrid>();
        user.GridName = "RenameFirst";
        // Setting the name a second time must switch both the anchor object and the resolved grid
        // to the second anchor.
        user.GridName = "RenameSecond";
        Assert.Same(second, user.GridAnchorObject);
        Assert.Same(second, user.Grid.Anchor.gameObject);
    }

    [Fact]
    public void ScalingUnderAMirroredParentGivesTheGridsScale()
    {
        GameObject grid = new GameObject("mirrored grid");
        grid.transform.localScale = new Vector3(2f, 2f, 2f);
        WorldGridAnchor anchor = grid.AddComponent<WorldGridAnchor>();
        anchor.Name = "MirroredGrid";
        GameObject parent = new GameObject("mirror"), block = new GameObject("block");
        parent.transform.localScale = new Vector3(-1f, 1f, 1f);
        block.transform.SetParent(parent.transform, false);
        // The final scale of (2,2,2) means ObjScale gave the block a negative x scale that cancels
        // the parent's mirror.
        anchor.Handle.ObjScale(block);
        Assert.Equal(new Vector3(2f, 2f, 2f), block.transform.lossyScale);
    }

    [Fact]
    public void FadeOverNoTimeSetsTheTargetVolume()
    {
        GameObject layer = new GameObject("layer");
        AudioSource source = layer.AddComponent<AudioSource>();
        // Over zero seconds, the single frame below reaches the target volume directly.
        layer.AddComponent<AudioSourceAddon>().Fade(0.5f, 0f);
        Engine.Frame();
        Assert.Equal(0.5f, source.volume);
    }

    [Fact]
    public void ANewSnapshotReleasesThePreviousOne()
    {
        Camera cam = new GameObject("snapshot camera").AddComponent<Camera>();
        SnapshotManager.StoreSnapshot(cam);
        Texture2D texture = SnapshotManager.LastSnapshopTexture;
        RenderTexture render = SnapshotManager.LastSnapshopRender;
        SnapshotManager.StoreSnapshot(cam);
        Engine.Frame();
        // Unity's == treats destroyed objects as null, so this shows both of the first snapshot's
        // objects were destroyed once the frame ran.
        Assert.True(texture == null && render == null);
        Assert.False(SnapshotManager.LastSnapshopTexture == null);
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
