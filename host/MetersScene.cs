using UnityEngine;
using WorldGrids;

/// <summary>
/// The game scene's meters, under the object the intro moves in: each player's power meter (eight
/// tiles that light up to the power, a bolt and the attack hint) and tray progress (a dial, two
/// tints, red lights and a row of eight tiles).
/// </summary>
public static partial class Scenes
{
    static void Meters(GameObject meters)
    {
        SpriteRenderer[] bolts = new SpriteRenderer[2];
        Transform[] hints = new Transform[2];
        TrayProgressVisual.TrayData[] trays = new TrayProgressVisual.TrayData[2];
        for (int p = 0; p < 2; p++)
        {
            GameObject power = Obj("p" + (p + 1) + " Power Meter", meters);
            bolts[p] = Add<SpriteRenderer>(Obj("Bolt", power));
            Add<Throbber>(bolts[p].gameObject);
            // The hint's first child is its canvas, whose first child holds the blinking icon.
            hints[p] = Obj("Attack Hint", power).transform;
            Add<Throbber>(hints[p].gameObject);
            Add<Canvas>(Obj("Icon", Add<Canvas>(Obj("Canvas", hints[p].gameObject)).gameObject));

            GameObject tray = Obj("p" + (p + 1) + " Tray Progress", meters);
            trays[p] = new TrayProgressVisual.TrayData
            {
                gtint = Add<SpriteRenderer>(Obj("Gold Tint", tray)),
                ytint = Add<SpriteRenderer>(Obj("Yellow Tint", tray)),
                animator = Add<Animator>(tray),
                lightAnim = Add<Animation>(Obj("Red Lights", tray)),
                dialAnim = Add<Animation>(Obj("Dial", tray)),
                dialAnimName = "Dial"
            };
            for (int rank = 0; rank < 8; rank++)
            {
                SpriteRenderer fill = MeterTile(power, rank);
                Add<PowerMeterTileVisual>(fill.transform.parent.gameObject, t => { t.Player = p; t.m_Sprite = fill; });
                SpriteRenderer alert = MeterTile(tray, rank);
                Add<TrayProgressTileVisual>(alert.transform.parent.gameObject, t =>
                {
                    t.Player = p;
                    t.m_Sprite = alert;
                    t.m_Bg = Add<SpriteRenderer>(Obj("Background", alert.transform.parent.gameObject));
                });
            }
        }
        Add<PowerMeterVisual>(meters, v => { v.Bolt = bolts; v.AttackIcon = hints; });
        Add<TrayProgressVisual>(meters, v => v.trayData = trays);
    }

    /// <summary>A tile of a meter row; its rank is its grid column. Returns its throbbing sprite.</summary>
    static SpriteRenderer MeterTile(GameObject row, int rank)
    {
        GameObject tile = Obj("Tile " + rank, row);
        tile.transform.localPosition = new Vector3(rank * 0.5f, 0f, 0f);
        Add<WorldGridTile>(tile, t => t.GridCoord = new Vector2(rank, 0f));
        SpriteRenderer sprite = Add<SpriteRenderer>(Obj("Sprite", tile));
        Add<Throbber>(sprite.gameObject);
        return sprite;
    }
}
