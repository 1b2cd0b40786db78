namespace GravityPlayerSimulation
{
    /// <summary>
    /// One state of PlayerSimulation: started when entered, updated each frame, ended when left.
    /// </summary>
    public interface SimulationState
    {
        void Start();
        void Update();
        void End();
        void OnGui();
        void SetDisplayString(string display);
    }
}
