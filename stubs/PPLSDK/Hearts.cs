// Stands in for the publisher SDK's hearts (lives): PPLSDKConfig holds the slot count and the refill
// cooldown, UserItemController keeps the hearts for real in the SDK's storage: one heart comes back
// per HeartCooldown seconds (wall clock, so also while the game is closed) up to HeartSlot.
using System;
using UnityEngine;

public class PPLSDKConfig
{
	public static readonly PPLSDKConfig inst = new PPLSDKConfig();

	public int HeartSlot = 5;
	public int HeartCooldown = 1800;
}

public class UserItemController
{
	private const string HEARTS = "hearts", SINCE = "heartsSince";
	private int hearts;
	private DateTime since;

	public event Action DataChangeEvent;

	internal UserItemController()
	{
		hearts = SdkData.Store.GetInt(HEARTS, PPLSDKConfig.inst.HeartSlot);
		long ticks;
		since = long.TryParse(SdkData.Store.Get(SINCE), out ticks) ? new DateTime(ticks, DateTimeKind.Utc) : DateTime.UtcNow;
	}

	public int Hearts { get { Refill(); return hearts; } }

	public bool IsHeartFull() { return Hearts >= PPLSDKConfig.inst.HeartSlot; }

	public void AddHeart(uint count)
	{
		Refill();
		Set((int)Math.Max(hearts, Math.Min(PPLSDKConfig.inst.HeartSlot, hearts + (long)count)));
	}

	public void UseHeart(uint count)
	{
		Refill();
		if (hearts >= PPLSDKConfig.inst.HeartSlot)
			since = DateTime.UtcNow;
		Set((int)Math.Max(0, hearts - (long)count));
	}

	public TimeSpan GetTimeToNextHeartFulfilment()
	{
		if (IsHeartFull())
			return TimeSpan.Zero;
		TimeSpan left = since.AddSeconds(Cooldown) - DateTime.UtcNow;
		return left > TimeSpan.Zero ? left : TimeSpan.Zero;
	}

	private static int Cooldown { get { return Math.Max(1, PPLSDKConfig.inst.HeartCooldown); } }

	internal void Refill()
	{
		DateTime now = DateTime.UtcNow;
		if (hearts >= PPLSDKConfig.inst.HeartSlot)
		{
			since = now;
			return;
		}
		long due = (long)((now - since).TotalSeconds / Cooldown);
		if (due <= 0)
			return;
		since = since.AddSeconds(due * (double)Cooldown);
		Set((int)Math.Min(PPLSDKConfig.inst.HeartSlot, hearts + due));
	}

	private void Set(int value)
	{
		bool changed = value != hearts;
		hearts = value;
		SdkData.Store.Set(SINCE, since.Ticks.ToString());
		SdkData.Store.Set(HEARTS, hearts);
		if (changed && DataChangeEvent != null)
			DataChangeEvent();
	}
}

public class UserItemHandler : MonoBehaviour
{
	private static UserItemHandler instance;

	public UserItemController Controller { get; private set; }

	public static UserItemHandler GetInstance()
	{
		if (instance == null)
		{
			GameObject go = new GameObject("UserItemHandler");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<UserItemHandler>();
		}
		return instance;
	}

	public void Initialize()
	{
		if (Controller == null)
			Controller = new UserItemController();
	}

	void Update()
	{
		if (Controller != null)
			Controller.Refill();
	}
}
