/*
 * Keeps the selection grid stocked with pieces. A deck of piece kinds is filled from the store's
 * buckets, DrawItem takes random kinds from it, and GeneratePiece builds each kind into a
 * GameObject of blocks that is handed to a SelectionItem. On game start the deck is filled and
 * each empty cell is stocked. After that, a selected cell is queued with a timer that Update runs
 * down, and a timed-out cell is refilled by a short coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PieceSpawner : PausableBehavior
{
    /// <summary>
    /// Pairs a cell with the countdown after which it receives a new piece.
    /// </summary>
    public class PieceRespawn
    {
        public Brasaza.Timer SpawnTime;
        public SelectionItem Item;

        public PieceRespawn(float time, SelectionItem item)
        {
            SpawnTime = new Brasaza.Timer(time, true);
            Item = item;
        }
    }

    /// <summary>
    /// While set, Update returns at once, so queued respawn timers stop running down.
    /// </summary>
    [HideInInspector]
    public bool IsPaused;

    public GameObject GamePieceBlockPrefab;                                 // Block prefab 
    
    private SelectionGridLogic GridLogic;                                   // Grid to spawn pieces in
    
    public PieceStore Store;
    /// <summary>
    /// Kinds still to be drawn; DrawItem removes each drawn kind and refills through FillDeck once
    /// the list empties.
    /// </summary>
    private List<PieceKind> Deck = new List<PieceKind>();

    private List<PieceRespawn> SpawnQueue = new List<PieceRespawn>();
    
    // Use this for initialization
    void Start () 
    {
        GridLogic = GetComponent<SelectionGridLogic>();
    }

    void FillDeck()
    {
        // Entry k gives how many kinds to draw from bucket k+1, so {2,1,0,0,0} adds two from the
        // one-bucket and one from the two-bucket; draws are appended to what remains.
        var values = Store.GetDeckComp();

        for(int i = 0; i < values[0]; i++)
            Deck.Add(Store.DrawFromOneBucket());
        for(int i = 0; i < values[1]; i++)
            Deck.Add(Store.DrawFromTwoBucket());
        for(int i = 0; i < values[2]; i++)
            Deck.Add(Store.DrawFromThreeBucket());
        for(int i = 0; i < values[3]; i++)
            Deck.Add(Store.DrawFromFourBucket());
        for(int i = 0; i < values[4]; i++)
            Deck.Add(Store.DrawFromFiveBucket());
    }

    public GameObject GeneratePiece(PieceKind kind)
    {
        // Create Holder GameObject
        var holder = new GameObject();
        var blockHolder = new GameObject();
        holder.AddComponent<GamePiece>();
        blockHolder.transform.parent = holder.transform;
        
       
        var rep = holder.AddComponent<PieceRep>();
        rep.shape = kind;
        rep.Reset();

        var offset = new Vector3(0, 0, 0);
        if (rep.width % 2 == 0)
        {
            offset -= new Vector3(0.5f, 0.5f, 0);
        }
        // An even width shifts the block holder by half a cell, so width 4 puts it at (0.5, 0.5).
        blockHolder.transform.localPosition -= offset;
        
        holder.transform.rotation = transform.rotation;
        blockHolder.transform.rotation = new Quaternion();

        int offsetValue = rep.width / 2;
        // Width sets the offset on both axes: width 3 gives (1,1) and blocks at -1..1, while width
        // 4 gives (1.5,1.5) and blocks at -1.5..1.5 inside the shifted holder.
        offset += new Vector3(offsetValue, offsetValue, 0);
        
        // Create Blocks
        for (int i = rep.height-1; i > -1; i--)
        {
            for(int j = 0; j < rep.width; j++)
            {
                // Only nonzero cells of the shape get a block, with row i placed on local x and
                // column j on local y.
                if(rep.GetRaw(i,j) != 0)
                {
                    // Create Block
                    var block = Instantiate(GamePieceBlockPrefab);
                    
                    block.transform.parent = blockHolder.transform;
                    block.transform.localPosition = new Vector3(i, j, 0) - offset;
                    block.transform.rotation = new Quaternion();
                }
            }
        }
        
        return holder;
    }

    public void FillBoard()
    {
        SelectionItem[,] Items = GridLogic.GetItems();
        int columns = Items.GetLength(0);
        int rows = Items.GetLength(1);
        
        for(int x = 0; x < columns; x++)
        {
            for(int y = 0; y < rows; y++)
            {
                SelectionItem item = Items[x,y];
                
                if(!item.IsEmpty()) continue;       // Skip if Empty
                
                SpawnItem(item);                   // Spehss Rock it!
            }
        }
    }

    public void ItemAvailable(Int2 index)
    {
        var item = GridLogic.GetItems()[index.X, index.Y];
        // Every selected cell waits the same base time, which Update may shorten when several are
        // queued.
        float time = Store.BaseSpawnTime;

        SpawnQueue.Add(new PieceRespawn(time, item));
    }
    
    GameObject DrawItem()
    {
        PieceKind kind;
        
        // Repeats until the grid holds fewer than two pieces of the drawn kind; a rejected kind is
        // still removed, so rejections use up the deck and trigger refills.
        do
        {
            kind = Deck[Store.PieceStoreRandom(Deck.Count)];    // Draw from deck
            Deck.Remove(kind);          // remove from the deck, until we run out of those pieces
            
            if(Deck.Count == 0) // Refill if empty
            {
                FillDeck();
            }
        } while(!GameState.Instance.selectionGrid.PieceAvailable(kind));
        
        return GeneratePiece(kind);     // Create Game Object to store in board
    }
    
    void SpawnItem(SelectionItem item)
    {
        item.GiveItem(DrawItem().GetComponent<GamePiece>());  // Create Piece for selection Item
    }
    
    // Update is called once per frame
    void Update () 
    {
        if(IsPaused) return;
        
        List<PieceRespawn> toSpawn = new List<PieceRespawn>();

        float multi = 1f;
        // More pending respawns make every timer run faster: 2 queued give 1.3x, 3 give 2.5x, 4
        // give 4x, and any other count 1x, so with 3 queued and a 0.02 s frame each timer advances
        // 0.05 s.
        if (SpawnQueue.Count == 2)
        {
            multi = 1.3f;
        }
        else if (SpawnQueue.Count == 3)
        {
            multi = 2.5f;
        }
        else if (SpawnQueue.Count == 4)
        {
            multi = 4f;
        }
        foreach (PieceRespawn p in SpawnQueue)
        {
            if (p.SpawnTime.Update(Time.deltaTime * multi) == 0)
            {
                toSpawn.Add(p);
            }
        }

        // Finished entries are removed in a second pass because changing SpawnQueue inside the
        // first foreach would throw.
        foreach (PieceRespawn p in toSpawn)
        {
            SpawnQueue.Remove(p);
            SpawnItem(p.Item);
        }
    }

    void RefreshItem(SelectionItem item)
    { // refreshes a piece after a given time
        // Timed-out cells skip the queue and are refilled after a fixed half second.
        StartCoroutine(TimedSpawn(0.5f, item));
    }
    
    IEnumerator TimedSpawn(float dur, SelectionItem item)
    {
        yield return new WaitForSeconds(dur);
        SpawnItem(item);
    }
    
    void OnEnable()
    {
        EventSystem.Connect(Game.GameSession, GameEvents.GameState.GameStart, OnStartGame);         // Listen for Start Button
        EventSystem.Connect(Game.GameSession, GameEvents.Selection.SelectionItemTimeOut, OnSelectionItemTimeOut);         // Listen Time outs
    }

    void OnDisable()
    {
        EventSystem.Disconnect(Game.GameSession, GameEvents.GameState.GameStart, OnStartGame);      // Remove Start Button Listener
        EventSystem.Disconnect(Game.GameSession, GameEvents.Selection.SelectionItemTimeOut, OnSelectionItemTimeOut);         // Remove Timeout listener
    }

    void OnSelectionItemTimeOut(EventData evt)
    {
        var item = (evt as EventData<SelectionItem>).Value;
        RefreshItem(item);
    }

    /// <summary>
    /// The deck is filled first because FillBoard draws from it through DrawItem.
    /// </summary>
    void OnStartGame(EventData evt)
    {
        // Fill the Deck
        FillDeck();

        // Fill the Board
        FillBoard();
    }
}
