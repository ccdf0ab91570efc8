using UnityEngine;

/// <summary>
/// One slot of the piece tray (a child of SelectionGridLogic.GridVisual). Holds the piece the
/// spawner gives it and hands it to the player whose SelectAction names its Index. A piece left
/// unpicked for TimeOut seconds (0: never) is thrown away and SelectionItemTimeOut asks for another.
/// </summary>
public class SelectionItem : MonoBehaviour
{
    [HideInInspector]
    public Int2 Index;
    public float TimeOut;

    GamePiece Item;
    float HeldTime;

    void OnEnable()
    {
        EventSystem.Connect(Game.GameSession, GameEvents.Selection.SelectAction, OnSelectAction);
    }

    void OnDisable()
    {
        EventSystem.Disconnect(Game.GameSession, GameEvents.Selection.SelectAction, OnSelectAction);
    }

    void Update()
    {
        if (!HasItem() || TimeOut <= 0)
            return;
        HeldTime += Time.deltaTime;
        if (HeldTime < TimeOut)
            return;
        Destroy(Item.gameObject);
        Item = null;
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Selection.SelectionItemTimeOut, new EventData<SelectionItem>(this));
    }

    public bool HasItem()
    {
        return Item != null;
    }

    public bool IsEmpty()
    {
        return !HasItem();
    }

    public PieceKind GetShape()
    {
        return HasItem() ? Item.GetPR().shape : PieceKind._INVALID_UNASSIGNED;
    }

    // A copy of the held piece's cells, for the AI to try out.
    public RegionData CopyObject()
    {
        return Item.GetPR().Copy();
    }

    public void GiveItem(GamePiece piece)
    {
        Item = piece;
        HeldTime = 0;
        float scale = SelectionGridLogic.Instance.ItemScale;
        piece.transform.SetParent(transform);
        piece.transform.localPosition = Vector3.zero;
        piece.transform.localScale = new Vector3(scale, scale, scale);
        // GamePiece centres its blocks on this point in Start.
        piece.SetParentPos(transform.position);
    }

    void OnSelectAction(EventData evt)
    {
        SelectActionEvent select = (SelectActionEvent)evt;
        if (select.pos != Index || !HasItem())
            return;
        GamePiece piece = Item;
        Item = null;
        select.player.EnterPlacement(piece);
    }
}
