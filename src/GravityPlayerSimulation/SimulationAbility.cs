using System.Collections.Generic;

namespace GravityPlayerSimulation
{
    /// <summary>
    /// Chooses the elements the simulated player touches next.
    /// </summary>
    public interface SimulationAbility
    {
        List<GravityTouchElement> Analyze();
    }
}
