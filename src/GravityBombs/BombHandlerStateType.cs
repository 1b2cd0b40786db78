namespace GravityBombs {
    /// <summary>
    /// States of GravityBombHandler over a level.
    /// </summary>
    public enum BombHandlerStateType {
        PRE_GAME,
        IN_GAME,
        POST_GAME,
        END
    }
}
