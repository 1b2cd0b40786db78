/// <summary>
/// Steps of ParticleAttractor; NONE is 0 so a new attractor starts idle.
/// </summary>
public enum AttractorState {
	NONE = 0,
	CREATE_PARTICLE = 1,
	ATTRACT_DELAY = 2,
	ATTRACT_PARTICLE = 3,
	FINISH = 4
}
