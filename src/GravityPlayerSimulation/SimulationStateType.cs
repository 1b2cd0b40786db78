namespace GravityPlayerSimulation
{
    /// <summary>
    /// States of the player simulation.
    /// </summary>
    public enum SimulationStateType
    {
        DISABLED,
        ENABLED_ACTIVE,
        ENABLED_WAITING,
        POST_GAME
    }
}
