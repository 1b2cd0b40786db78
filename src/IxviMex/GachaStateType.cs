namespace IxviMex
{
    /// <summary>
    /// States of the gacha screen.
    /// </summary>
    public enum GachaStateType
    {
        INITIALIZATION,
        IDLE,
        EGG_VIEW,
        INFO_VIEW,
        TUTORIAL,
        DEBUG
    }
}
