/// <summary>
/// Tracks progress toward a collection target: current starts at 0 and counts toward limit,
/// IsComplete is true once current reaches or passes limit, and GetAmountLeft gives what remains.
/// </summary>
public class CollectibleCounter
{

	public CollectibleType type;
	public int limit;
	public int current;
	public int collectiblesLeft; //be able to read one frame before collection

	public CollectibleCounter (int limit)
	{
		type = CollectibleType.NEWCOLLECTIBLE;
		this.limit = limit;
		current = 0;
		collectiblesLeft = this.limit;
	}

	public CollectibleCounter (CollectibleType type, int limit)
	{
		this.type = type;
		this.limit = limit;
		current = 0;
		collectiblesLeft = this.limit;
	}

	public bool IsComplete()
	{
		return current >= limit;
	}

	public int GetAmountLeft()
	{
		// Overshoot is clamped to 0; e.g. limit 5 and current 7 gives -2, returned as 0.
		int amount =  (limit - current);
		if(amount < 0) {
			amount = 0;
		}
		return amount;
	}
	
}
