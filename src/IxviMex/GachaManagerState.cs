namespace IxviMex
{
    /// <summary>
    /// One state of the gacha screen, run by GachaStateHandler.
    /// </summary>
    public interface GachaManagerState
    {
        void Start(GachaManager gManager);
        void Update(GachaManager gManager);
        void End(GachaManager gManager);
        void OnGUI();
    }
}
