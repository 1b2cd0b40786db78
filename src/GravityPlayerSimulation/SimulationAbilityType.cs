namespace GravityPlayerSimulation
{
    /// <summary>
    /// How the simulated player picks its moves.
    /// </summary>
    public enum SimulationAbilityType
    {
        BASIC,
        DUMB,
        GOAL_ORIENTED
    }
}
