/// <summary>
/// Five bomb kinds, each pinned to an explicit integer so int casts stay stable.
/// </summary>
public enum BombType
{
    AREA_BOMB = 0,
    LINE_BOMB = 1,
    COLOR_BOMB = 2,
    CROSS_BOMB = 3,
    DOUBLE_AREA_BOMB = 4,
}
