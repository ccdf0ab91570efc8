/// <summary>
/// Every shape a PieceRep can take (PieceRep.Reset builds it). Serialized by number in the piece
/// buckets and attack pattern trays, so new kinds go at the end of their group. The placeable
/// pieces run from _2_Straight to _5_Y2 (1..27); the attack patterns for power 1 to 8 follow at
/// 27 + power, as the AI assumes.
/// </summary>
public enum PieceKind
{
    _INVALID_UNASSIGNED,

    _2_Straight,

    _3_Straight,
    _3_Corner,

    _4_Straight,
    _4_Square,
    _4_T,
    _4_S,
    _4_Z,
    _4_L,
    _4_J,

    _5_Straight,
    _5_F,
    _5_L,
    _5_N,
    _5_P,
    _5_T,
    _5_U,
    _5_V,
    _5_W,
    _5_X,
    _5_Y,
    _5_Z,
    _5_F2,
    _5_L2,
    _5_N2,
    _5_P2,
    _5_Y2,

    _Attack_1,
    _Attack_2,
    _Attack_3,
    _Attack_4,
    _Attack_5,
    _Attack_6,
    _Attack_7,
    _Attack_8,

    COUNT
}

public enum RotDir
{
    Clockwise,
    Counterwise
}
