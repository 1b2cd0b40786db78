namespace GravityBombs {
    /// <summary>
    /// One state of GravityBombHandler: started when entered, updated each frame, ended when left.
    /// </summary>
    public interface BombHandlerState {
        void Start(GravityBombHandler bHandler);
        void Update(GravityBombHandler bHandler);
        void End(GravityBombHandler bHandler);
    }
}
