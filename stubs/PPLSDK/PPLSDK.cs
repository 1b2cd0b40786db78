// Stands in for the publisher's social/economy SDK facade (PPLSDK). Its server and sign-in are not
// rebuilt: Init answers offline (success false), nobody is ever logged in, Login fails, and friends,
// requests, mail, invites and profile pictures answer empty or false on a later frame. The local
// parts (gold store, hearts, progress) are real, see GoldStore, UserItemController, UserProgressController.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PPLSDK
{
	internal static GoldStore goldStore;

	public static bool IsLoggedIn { get { return false; } }
	public static bool IsLoggedInWithValidSession { get { return false; } }
	public static string SocialUserId { get { return string.Empty; } }
	public static string SocialName { get { return string.Empty; } }
	public static string HostName { get { return string.Empty; } }

	public static GoldStore GoldStore { get { return goldStore ?? (goldStore = new GoldStore()); } }

	public static void Init(string appId, string appSecret, string version, Action<bool> callback)
	{
		Debug.Log("PPLSDK: " + appId + " " + version + " starts offline (no server)");
		Answer(callback);
	}

	public static void Login(Action<bool> callback) { Answer(callback); }

	public static void Logout() { }

	public static void SendFeedbackViaEmail(string to, string subject)
	{
		Application.OpenURL("mailto:" + to + "?subject=" + Uri.EscapeDataString(subject ?? string.Empty));
	}

	internal static void Answer(Action<bool> callback)
	{
		if (callback != null)
			SdkRunner.Later(() => callback(false));
	}

	public static class RequestCenter
	{
		public static void GetMessage(Action<List<Request>> callback)
		{
			if (callback != null)
				SdkRunner.Later(() => callback(new List<Request>()));
		}

		public static void AcceptSendRequest(List<Request> requests, Action<bool> callback) { Answer(callback); }
		public static void AcceptAskRequest(List<Request> requests, Action<bool> callback) { Answer(callback); }
		public static void AskFromFriend(Request.ItemType itemType, Action<bool> callback, int levelId) { Answer(callback); }

		public static void SendToFriend(Request.ItemType itemType, Action<bool> callback, int levelId, string[] socialIds = null, string message = null, string title = null)
		{
			Answer(callback);
		}

		public static void SendMoreMoveToFriend(Dictionary<string, int> socialIdToLevel, Action<bool> callback) { Answer(callback); }
	}

	public static class FriendStore
	{
		public static FriendData GetFriendDataBySocialId(string socialId) { return null; }
		public static InvitableFriendList GetInvitableFriendList() { return new InvitableFriendList(); }
	}

	public static class SocialHelper
	{
		public static void PostActivityFeed(string action, Dictionary<string, string> parameters) { }

		public static void GetProfilePictureBySocialId(string socialId, Action<Texture> callback) { NoPicture(callback); }
		public static void GetProfilePictureByUrl(string url, Action<Texture> callback) { NoPicture(callback); }

		public static void Invite(string message, string[] to, Action<bool, string, string[]> callback, string title)
		{
			if (callback != null)
				SdkRunner.Later(() => callback(false, "not logged in", new string[0]));
		}

		private static void NoPicture(Action<Texture> callback)
		{
			if (callback != null)
				SdkRunner.Later(() => callback(null));
		}
	}

	public static class PlayerProgressStore
	{
		private const string KEY = "progress";

		public static PlayerProgress GetPlayerProgress() { return SdkData.Store.GetObject<PlayerProgress>(KEY) ?? new PlayerProgress(); }

		public static void Reset() { SdkData.Store.Delete(KEY); }

		internal static void Save(PlayerProgress progress) { SdkData.Store.Set(KEY, progress); }
	}
}

internal static class SdkData
{
	internal static readonly SdkStore Store = new SdkStore("pplsdk");
}
