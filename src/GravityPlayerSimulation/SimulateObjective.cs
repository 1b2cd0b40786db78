using System.Collections.Generic;

namespace GravityPlayerSimulation
{
    /// <summary>
    /// Scores a possible move for the level's objective.
    /// </summary>
    public interface SimulateObjective
    {
        int GetScore(List<GravityTouchElement> elements);
    }
}
