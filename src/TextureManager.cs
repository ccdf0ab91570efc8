using UnityEngine;

public class TextureManager : MonoBehaviour
{

    public Sprite[]	BrokenTiles;
    public Sprite[]	NodeStates;

    public Sprite IsolatedTexture;
    public Sprite DamagedTexture;
    public Sprite SquareGlowTexture;

    CORandom rand = CORandom.NewEngine();

    public static TextureManager Instance;

    void Awake()
    {
        GGUtils.SetInstance(ref Instance, this);
    }

    public Sprite GetRandomBrokenTile()
    {
        // The integer Range excludes its maximum like Unity's, so Length - 1 skips
        // the last sprite.
        return BrokenTiles[rand.Range(0, BrokenTiles.Length - 1)];
    }

}
