// Stands in for the publisher SDK's player progress: UserProgress is the model (unlocked nodes, high
// scores, play counts, map pieces, permanent boosters, the gate search "lotto"), stored by
// PPLSDK.PlayerProgressStore in the SDK's storage after every change; UserProgressController answers
// the game's questions over the node order of LevelDataManager.levelDataPack.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerProgress
{
	public class Node
	{
		public bool Unlocked;
		public int HighScore;
		public int PlayCount;
		public int MapPieces;
	}

	public Dictionary<int, Node> Nodes = new Dictionary<int, Node>();
	public List<string> PermanentBoosters = new List<string>();
	public LottoResult Lotto;
}

public class UserProgress
{
	internal PlayerProgress Data = new PlayerProgress();

	public static bool IsGateLevel(int nodeId) { return nodeId > LevelDataManager.GATE_ID_BASE; }

	public void GenerateDefaultData()
	{
		Data = new PlayerProgress();
		if (LevelDataManager.levelDataPack.Count > 0)
			Node(LevelDataManager.levelDataPack[0].id).Unlocked = true;
	}

	public void GenerateFromPlayerProgress(PlayerProgress stored)
	{
		if (stored == null)
			return;
		foreach (KeyValuePair<int, PlayerProgress.Node> n in stored.Nodes)
			Data.Nodes[n.Key] = n.Value;
		Data.PermanentBoosters = new List<string>(stored.PermanentBoosters ?? new List<string>());
		Data.Lotto = stored.Lotto;
	}

	internal PlayerProgress.Node Get(int nodeId)
	{
		PlayerProgress.Node n;
		return Data.Nodes.TryGetValue(nodeId, out n) ? n : new PlayerProgress.Node();
	}

	internal PlayerProgress.Node Node(int nodeId)
	{
		PlayerProgress.Node n;
		if (!Data.Nodes.TryGetValue(nodeId, out n))
			Data.Nodes[nodeId] = n = new PlayerProgress.Node();
		return n;
	}
}

public class UserNode
{
	public int NodeId;
	public bool Unlocked;
}

public class UserGate : UserNode
{
	public List<string> FriendMapPieceList = new List<string>();
}

public class LottoResult
{
	public enum LottoStatus { None, Pending, Finished }

	public LottoStatus Status;
	public bool Result;
	public DateTime EndTime;
	public int GateId;
}

public interface ILottoGenerator
{
	bool GetLottoResult();
	int GetGateID();
	void SetTutorial(bool tutorial);
	double WaitingTimeInHour();
}

public class UserProgressController
{
	private readonly List<int> order;
	private readonly Dictionary<int, LevelData> levels = new Dictionary<int, LevelData>();
	private readonly AdventureData adventure;
	private UserProgress model = new UserProgress();

	internal UserProgressController(AdventureData adventure, List<LevelData> levelDataPack)
	{
		this.adventure = adventure ?? new AdventureData();
		order = (levelDataPack ?? new List<LevelData>()).Select(l => l.id).ToList();
		foreach (LevelData l in levelDataPack ?? new List<LevelData>())
			levels[l.id] = l;
	}

	public void SetUserDataModel(UserProgress progress) { model = progress; }

	private void Save() { PPLSDK.PlayerProgressStore.Save(model.Data); }

	public bool IsNodeUnlocked(int nodeId) { return model.Get(nodeId).Unlocked; }

	public void SetLevelUnlocked(int nodeId, bool unlocked, bool save)
	{
		model.Node(nodeId).Unlocked = unlocked;
		if (save)
			Save();
	}

	public void UnlockNextLevel(int nodeId)
	{
		int i = order.IndexOf(nodeId);
		if (i >= 0 && i + 1 < order.Count)
			SetLevelUnlocked(order[i + 1], true, true);
	}

	public int GetLastUnlockedNodeId(bool fromServer)
	{
		int last = order.LastOrDefault(IsNodeUnlocked);
		return last != 0 ? last : order.FirstOrDefault();
	}

	public int GetPreviousLevelId(int nodeId)
	{
		int i = order.IndexOf(nodeId);
		return i > 0 ? order[i - 1] : nodeId;
	}

	public int GetLevelHighScore(int levelId) { return model.Get(levelId).HighScore; }

	public void SetLevelHighScore(int levelId, int score)
	{
		PlayerProgress.Node n = model.Node(levelId);
		if (score > n.HighScore)
		{
			n.HighScore = score;
			Save();
		}
	}

	public int GetLevelPlayCount(int levelId) { return model.Get(levelId).PlayCount; }

	public void IncreaseLevelPlayCount(int levelId)
	{
		model.Node(levelId).PlayCount++;
		Save();
	}

	// Stars for a score (a negative score means the stored high score): one per score target reached.
	public int GetLevelStar(int levelId, int score)
	{
		if (score < 0)
			score = GetLevelHighScore(levelId);
		LevelData level;
		if (score <= 0 || !levels.TryGetValue(levelId, out level) || level.scoreTarget == null)
			return 0;
		return level.scoreTarget.Count(t => score >= t);
	}

	public int GetMapPieceNeededToPass(int gateId)
	{
		ChapterData chapter = adventure.FirstOrDefault(c => c.GateId == gateId);
		int required = chapter != null ? chapter.NumberOfPassportRequired : 0;
		return Math.Max(0, required - model.Get(gateId).MapPieces);
	}

	public void BuyMapPiece(int gateId, int count, bool save)
	{
		model.Node(gateId).MapPieces += count;
		if (save)
			Save();
	}

	public UserNode GetUserNode(int nodeId)
	{
		UserNode node = UserProgress.IsGateLevel(nodeId) ? new UserGate() : new UserNode();
		node.NodeId = nodeId;
		node.Unlocked = IsNodeUnlocked(nodeId);
		return node;
	}

	public string[] GetPermanentBoosters() { return model.Data.PermanentBoosters.ToArray(); }

	public void AddPermanentBooster(string boosterName)
	{
		if (!model.Data.PermanentBoosters.Contains(boosterName))
		{
			model.Data.PermanentBoosters.Add(boosterName);
			Save();
		}
	}

	public LottoResult SetupLotto(ILottoGenerator generator)
	{
		model.Data.Lotto = new LottoResult {
			Status = LottoResult.LottoStatus.Pending,
			Result = generator.GetLottoResult(),
			GateId = generator.GetGateID(),
			EndTime = DateTime.UtcNow.AddHours(generator.WaitingTimeInHour())
		};
		Save();
		return model.Data.Lotto;
	}

	public LottoResult GetLottoResult()
	{
		LottoResult lotto = model.Data.Lotto;
		if (lotto == null)
			return new LottoResult();
		if (lotto.Status == LottoResult.LottoStatus.Pending && DateTime.UtcNow >= lotto.EndTime)
		{
			lotto.Status = LottoResult.LottoStatus.Finished;
			Save();
		}
		return lotto;
	}

	public void ClearLotto()
	{
		model.Data.Lotto = null;
		Save();
	}
}

public class UserProgressHandler : MonoBehaviour
{
	private static UserProgressHandler instance;

	public UserProgressController Controller { get; private set; }

	public static UserProgressHandler GetInstance()
	{
		if (instance == null)
		{
			GameObject go = new GameObject("UserProgressHandler");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<UserProgressHandler>();
		}
		return instance;
	}

	public void Initialize(AdventureData adventure, List<LevelData> levelDataPack)
	{
		Controller = new UserProgressController(adventure, levelDataPack);
		UserProgress progress = new UserProgress();
		progress.GenerateDefaultData();
		progress.GenerateFromPlayerProgress(PPLSDK.PlayerProgressStore.GetPlayerProgress());
		Controller.SetUserDataModel(progress);
	}
}
