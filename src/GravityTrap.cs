using UnityEngine;

/// <summary>
/// When destroyed, this trap covers every untouched tile within trapRadius with an ice box blocker.
/// </summary>
public class GravityTrap : GravityBlocker {

	[ShowOnlyInScene]
	public BlockerType blockerToApply;
	public float trapRadius = 0.2f;

	[ContextMenu("Force Apply")]
	public void ApplyEffectToTiles() {
		// Every collider in the circle is checked. Only the ones with a GravityTile component are
		// used.
		Collider2D[] colliders = Physics2D.OverlapCircleAll(this.transform.position, trapRadius);
		foreach( Collider2D collider in colliders ) {
			GravityTile tile = collider.GetComponent<GravityTile>();

			GravityTileHandler tileHandler = GamePlayManager.Instance.GetTileHandler();
			if( tile != null && !tile.Destroyed && !tileHandler.IsTouched(tile) ) {
				// The blocker prefab name is fixed. blockerToApply is not read here.
				GravityBlocker newBlocker = GamePlayManager.Instance.GetBlockerHandler().AddBlocker("obs_box_ice");

				newBlocker.transform.position = tile.transform.position;

				newBlocker.SetAttachedObject(tile);
            }
		}
	}

	public void OnDestroy() {
		base.OnDestroy();

		// The effect is applied while the trap's transform can still be read, for a broken trap only
		// (not one the scene unload destroys).
		if( Destroyed )
			ApplyEffectToTiles();
    }

    void OnDrawGizmos() {

		Gizmos.color = Color.magenta;

		Gizmos.DrawWireSphere( this.transform.position, trapRadius );

		Gizmos.color = Color.white;
    }

}
