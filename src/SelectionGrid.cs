/*
 * Holds the selection cells as a 2D array built from the SelectionItem children of GridVisual. It
 * answers the queries made on them: what shape a cell holds, whether a kind may be spawned, where
 * the cursor may move, and where a cell sits in the world. A valid selection queues that cell's
 * respawn on the PieceSpawner sharing this GameObject and then announces the action.
 */
using UnityEngine;

public class SelectionGridLogic : MonoBehaviour 
{
    public static SelectionGridLogic Instance;                              // Singleton
    
    public GameObject GridVisual;                                           // Visual Representation
    public int Columns = 8;                                                 // Number of Columns
    public float ItemScale = 0.5f;                                          // Scale for the items
    
    private Int2 Size = new Int2(0,0);                                        // Size of the Grid
    private SelectionItem[,] GridItems;                                     // Items in the grid
    
    private PieceSpawner m_PieceSpawner;
    
	void Awake () 
    {
        GGUtils.SetInstance(ref SelectionGridLogic.Instance, this);
        m_PieceSpawner = GetComponent<PieceSpawner>();
        
        Component[] items = GridVisual.GetComponentsInChildren(typeof(SelectionItem));
        
        int index = 0;
        Size.X = Columns;
        // Rows come from integer division, so leftover children are dropped: 20 children with 8
        // columns give an 8x2 grid built from the first 16.
        Size.Y = items.Length / Columns; 
        GridItems = new SelectionItem[Size.X,Size.Y];
        
        // Children fill the grid column by column, so x=0 takes items 0..Size.Y-1 and x=1 the next
        // Size.Y; each cell learns its own index.
        for(int x = 0; x < Size.X; x++)
        {       
            for(int y = 0; y < Size.Y; y++)
            {
                GridItems[x,y] = (items[index++] as SelectionItem);
                GridItems[x,y].Index.X = x;
                GridItems[x,y].Index.Y = y;
            }
        }
    }

    void Start()
    {
        // By Start, Awake has built GridItems, so listeners receive a complete grid.
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Selection.SelectionGridAdded, new SelectionGridEvent(this));
    }

    void OnDestroy()
    {
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Selection.SelectionGridRemoved, new SelectionGridEvent(this));
        Instance = null;
    } 
    
   
    public Int2 GetSize()
    {
        return Size;
    } 
    
    public bool PieceAvailable(PieceKind piece)
    {
        int count = 0;
        // Returns false as soon as a second cell with this shape is found.
        foreach (var item in GridItems)
        {
            if (item.GetShape() == piece)
            {
                count++;
            }

            if (count == 2)
            {
                return false;
            }
        }
        return true;
    }
    
    void Update()
    {
    }
    
    public PieceKind PeekAt(Int2 index)
    {
        return GridItems[index.X, index.Y].GetShape(); // Query pieces store
    }
    
    public PieceKind[] PeekAll()
    {
        // One entry per cell, column by column.
        var shapes = new PieceKind[Size.X * Size.Y];
        int index = 0;
        for(int x = 0; x < Size.X; x++)
        {
            for(int y = 0; y < Size.Y; y++)
            {
                shapes[index] = PeekAt(new Int2(x, y));
                index++;
            }
        }
        return shapes;
    }
    
    public SelectionItem[,] GetItems()
    {
        return GridItems;
    }
    
    public bool HasItem(int index)
    {
        // The flat index runs across a row here, so with 8 columns index 10 is cell (2,1).
        return GridItems[index % Columns, index / Columns].HasItem();
    }
    
    public SelectionItem GetItem(int index)
    {
        if(!GridItems[index % Columns, index / Columns].HasItem()) return null;
        
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Selection.SelectionGridAdded, new SelectionGridEvent(this));
        return GridItems[index % Columns, index / Columns];
    }
    
    public bool ValidateSelection(PlayerController player, Int2 pos)
    {
        // An empty cell is refused with no side effects; otherwise the respawn is queued before
        // SelectAction is dispatched.
        if(!GridItems[pos.X, pos.Y].HasItem()) return false;
        
        m_PieceSpawner.ItemAvailable(pos);
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Selection.SelectAction, new SelectActionEvent(player, pos));
        
        return true;
    }
    
    public bool ValidateMovement(Int2 oldIndex, Int2 targetIndex, out Int2 validIndex)
    {
        validIndex = new Int2(targetIndex.X, targetIndex.Y);
        
        // A single-row grid wraps, so with 8 columns moving from 7 to 8 lands on 0 and from 0 to
        // -1 lands on 7; taller grids clamp instead.
        if(Size.Y == 1)
        {
            validIndex.Y = 0;
            if(targetIndex.X == Size.X) validIndex.X = 0;
            else if(targetIndex.X == -1) validIndex.X = Size.X - 1;
            else validIndex.X = targetIndex.X;
        }
        else
        {
            validIndex.X = Mathf.Clamp(targetIndex.X, 0, (Size.X)-1);
            validIndex.Y = Mathf.Clamp(targetIndex.Y, 0, (Size.Y)-1);
        }
        
        // False means the move went nowhere, as when (7,0) to (8,0) on a two-row grid clamps back
        // to (7,0).
        if(oldIndex.X == validIndex.X && oldIndex.Y == validIndex.Y)
            return false;
        
        return true;
    }
    
    public Vector2 GetCursorRealPos(Int2 index)
    {
        // The Vector3 to Vector2 conversion drops the z of the world position.
        return GetRealPosition(index);
    }
    
    public Vector3 GetRealPosition(Int2 index)
    {
        return GridItems[index.X, index.Y].transform.position;
    }
}

public class SelectionGridEvent : EventData
{
    public SelectionGridLogic Grid;
    public SelectionGridEvent(SelectionGridLogic grid)
    {
        Grid = grid;
    }
}
