// Stands in for the managed Steam wrapper plug-in: the Steamworks component and the namespaces ManagedSteam,
// ManagedSteam.CallbackStructures and ManagedSteam.SteamTypes. A plain Steam client: stats, achievements and
// leaderboards are kept in memory, cloud files in the folder SteamCloud under the data folder (so the next
// start's client reads them back), and results are answered through the events on the next frame, pumped by
// the Steamworks component's Update.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using ManagedSteam;
using ManagedSteam.CallbackStructures;
using ManagedSteam.SteamTypes;

/// <summary>
/// Connects to the running Steam client as it wakes (a disabled component wakes too) and pumps its callbacks every
/// frame while enabled.
/// </summary>
public class Steamworks : MonoBehaviour
{
	/// <summary>
	/// Host side: the Steam client running beside the game; null means Steam is not running.
	/// </summary>
	public static Steam runningClient;

	/// <summary>
	/// The connected client; null until a Steamworks component has woken with a running client.
	/// </summary>
	public static Steam SteamInterface { get; private set; }

	/// <summary>
	/// Host side: disconnects and forgets the running client (a fresh start, e.g. between tests).
	/// </summary>
	public static void Shutdown()
	{
		runningClient = null;
		SteamInterface = null;
	}

	void Awake()
	{
		if (SteamInterface == null)
			SteamInterface = runningClient;
	}

	void Update()
	{
		if (SteamInterface != null)
			SteamInterface.RunCallbacks();
	}
}

namespace ManagedSteam
{
	/// <summary>
	/// A callback with one value.
	/// </summary>
	public delegate void CallbackEvent<T>(T value);

	/// <summary>
	/// The answer to one call: the result and whether the call failed on the way.
	/// </summary>
	public delegate void ResultEvent<T>(T result, bool ioFailure);

	public interface IStats
	{
		event CallbackEvent<CallbackStructures.UserStatsReceived> UserStatsReceived;
		event CallbackEvent<CallbackStructures.UserStatsStored> UserStatsStored;
		event CallbackEvent<CallbackStructures.UserAchievementStored> UserAchievementStored;
		event ResultEvent<CallbackStructures.LeaderboardFindResult> LeaderboardFindResult;
		event ResultEvent<CallbackStructures.LeaderboardScoresDownloaded> LeaderboardScoresDownloaded;
		event ResultEvent<CallbackStructures.LeaderboardScoreUploaded> LeaderboardScoreUploaded;

		void RequestCurrentStats();
		void SetStat(string name, int value);
		bool StoreStats();
		bool SetAchievement(string name);
		void FindLeaderboard(string name);
		void DownloadLeaderboardEntries(SteamTypes.LeaderboardHandle leaderboard, SteamTypes.LeaderboardDataRequest request, int rangeStart, int rangeEnd);
		bool GetDownloadedLeaderboardEntry(SteamTypes.LeaderboardEntries entries, int index, out SteamTypes.LeaderboardEntry entry, int[] details);
		void UploadLeaderboardScore(SteamTypes.LeaderboardHandle leaderboard, SteamTypes.LeaderboardUploadScoreMethod method, int score, int[] details);
	}

	public interface ICloud
	{
		bool Exists(string file);
		int GetSize(string file);
		int Read(string file, IntPtr buffer, int size);
		bool Write(string file, IntPtr buffer, int size);
		bool IsEnabledForApplication();
		bool IsEnabledForAccount();
	}

	/// <summary>
	/// The Steam client of one signed-in user.
	/// </summary>
	public class Steam
	{
		readonly List<KeyValuePair<int, Action>> _callbacks = new List<KeyValuePair<int, Action>>();

		/// <summary>
		/// Host side: a running client signed in as user (named personaName).
		/// </summary>
		public Steam(SteamID user, string personaName)
		{
			User = new SteamUser(user);
			Friends = new SteamFriends(user, personaName);
			Stats = new SteamStats(this);
			Cloud = new SteamCloud();
		}

		public bool IsAvailable { get { return true; } }

		public SteamStats Stats { get; private set; }

		public SteamCloud Cloud { get; private set; }

		public SteamFriends Friends { get; private set; }

		public SteamUser User { get; private set; }

		public bool IsSteamRunning()
		{
			return true;
		}

		/// <summary>
		/// Delivers the results posted before this frame, in order (results posted meanwhile wait for the next call).
		/// </summary>
		public void RunCallbacks()
		{
			int frame = Time.frameCount;
			List<Action> due = new List<Action>();
			for (int i = 0; i < _callbacks.Count; )
			{
				if (_callbacks[i].Key < frame)
				{
					due.Add(_callbacks[i].Value);
					_callbacks.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}
			foreach (Action callback in due)
				callback();
		}

		internal void Post(Action callback)
		{
			_callbacks.Add(new KeyValuePair<int, Action>(Time.frameCount, callback));
		}
	}

	/// <summary>
	/// The signed-in user.
	/// </summary>
	public class SteamUser
	{
		readonly SteamID _id;

		internal SteamUser(SteamID id)
		{
			_id = id;
		}

		public SteamID GetSteamID()
		{
			return _id;
		}
	}

	/// <summary>
	/// Names of the users this client knows and which of them are friends.
	/// </summary>
	public class SteamFriends
	{
		readonly Dictionary<SteamID, string> _names = new Dictionary<SteamID, string>();
		readonly HashSet<SteamID> _friends = new HashSet<SteamID>();

		internal SteamFriends(SteamID self, string personaName)
		{
			_names[self] = personaName;
		}

		/// <summary>
		/// Host side: another user with a score on the boards; isFriend puts them on the friends boards.
		/// </summary>
		public void AddUser(SteamID id, string personaName, bool isFriend)
		{
			_names[id] = personaName;
			if (isFriend)
				_friends.Add(id);
		}

		public string GetFriendPersonaName(SteamID id)
		{
			string name;
			return _names.TryGetValue(id, out name) ? name : "[unknown]";
		}

		internal bool IsFriend(SteamID id)
		{
			return _friends.Contains(id);
		}
	}

	/// <summary>
	/// Stats, achievements and leaderboards of the signed-in user.
	/// </summary>
	public class SteamStats : IStats
	{
		class Board
		{
			public string name;
			public readonly List<Row> rows = new List<Row>();
		}

		class Row
		{
			public SteamID user;
			public int score;
			public int[] details;
		}

		readonly Steam _steam;
		readonly List<Board> _boards = new List<Board>();

		/// <summary>
		/// The stat values set so far, by name.
		/// </summary>
		public readonly Dictionary<string, int> statValues = new Dictionary<string, int>();

		/// <summary>
		/// The API names of the achievements set so far.
		/// </summary>
		public readonly HashSet<string> achievements = new HashSet<string>();

		/// <summary>
		/// Host side: while set, stats requests are answered with Fail (Steam could not get the stats).
		/// </summary>
		public bool failStatsRequests;

		/// <summary>
		/// Whether a stats request has been answered with OK.
		/// </summary>
		public bool statsReceived { get; private set; }

		internal SteamStats(Steam steam)
		{
			_steam = steam;
		}

		public event CallbackEvent<UserStatsReceived> UserStatsReceived;
		public event CallbackEvent<UserStatsStored> UserStatsStored;
		public event CallbackEvent<UserAchievementStored> UserAchievementStored;
		public event ResultEvent<LeaderboardFindResult> LeaderboardFindResult;
		public event ResultEvent<LeaderboardScoresDownloaded> LeaderboardScoresDownloaded;
		public event ResultEvent<LeaderboardScoreUploaded> LeaderboardScoreUploaded;

		public void RequestCurrentStats()
		{
			_steam.Post(() =>
			{
				Result result = failStatsRequests ? Result.Fail : Result.OK;
				statsReceived |= result == Result.OK;
				if (UserStatsReceived != null) UserStatsReceived(new UserStatsReceived { Result = result });
			});
		}

		public void SetStat(string name, int value)
		{
			statValues[name] = value;
		}

		public bool StoreStats()
		{
			_steam.Post(() => { if (UserStatsStored != null) UserStatsStored(new UserStatsStored { Result = Result.OK }); });
			return true;
		}

		public bool SetAchievement(string name)
		{
			achievements.Add(name);
			_steam.Post(() => { if (UserAchievementStored != null) UserAchievementStored(new UserAchievementStored()); });
			return true;
		}

		/// <summary>
		/// Finds the board of that name, creating it when missing.
		/// </summary>
		public void FindLeaderboard(string name)
		{
			LeaderboardHandle handle = new LeaderboardHandle(FindOrCreate(name) + 1);
			_steam.Post(() => { if (LeaderboardFindResult != null) LeaderboardFindResult(new LeaderboardFindResult { Leaderboard = handle }, false); });
		}

		/// <summary>
		/// Global: the entries ranked rangeStart..rangeEnd (ranks count from 1). Friends: the user's and the
		/// friends' entries, with their global ranks.
		/// </summary>
		public void DownloadLeaderboardEntries(LeaderboardHandle leaderboard, LeaderboardDataRequest request, int rangeStart, int rangeEnd)
		{
			Board board = Get(leaderboard);
			LeaderboardScoresDownloaded result = new LeaderboardScoresDownloaded { Leaderboard = leaderboard };
			if (board != null)
			{
				List<LeaderboardEntries.Item> items = new List<LeaderboardEntries.Item>();
				for (int i = 0; i < board.rows.Count; i++)
				{
					Row row = board.rows[i];
					int rank = i + 1;
					bool wanted = request == LeaderboardDataRequest.Friends
						? row.user == _steam.User.GetSteamID() || _steam.Friends.IsFriend(row.user)
						: rank >= rangeStart && rank <= rangeEnd;
					if (wanted)
						items.Add(new LeaderboardEntries.Item { entry = new LeaderboardEntry { User = row.user, Rank = rank, Score = row.score }, details = (int[])row.details.Clone() });
				}
				result.Entries = new LeaderboardEntries(items);
				result.EntryCount = items.Count;
			}
			_steam.Post(() => { if (LeaderboardScoresDownloaded != null) LeaderboardScoresDownloaded(result, board == null); });
		}

		public bool GetDownloadedLeaderboardEntry(LeaderboardEntries entries, int index, out LeaderboardEntry entry, int[] details)
		{
			if (entries == null || index < 0 || index >= entries.items.Count)
			{
				entry = default(LeaderboardEntry);
				return false;
			}
			LeaderboardEntries.Item item = entries.items[index];
			entry = item.entry;
			if (details != null)
				Array.Copy(item.details, details, Math.Min(details.Length, item.details.Length));
			return true;
		}

		/// <summary>
		/// KeepBest keeps a higher score already on the board; ForceUpdate always replaces it.
		/// </summary>
		public void UploadLeaderboardScore(LeaderboardHandle leaderboard, LeaderboardUploadScoreMethod method, int score, int[] details)
		{
			Board board = Get(leaderboard);
			if (board != null)
				SetScore(board, _steam.User.GetSteamID(), method, score, details);
			_steam.Post(() => { if (LeaderboardScoreUploaded != null) LeaderboardScoreUploaded(new LeaderboardScoreUploaded(), board == null); });
		}

		/// <summary>
		/// Host side: puts another user's score on a board (creating the board when missing).
		/// </summary>
		public void SetLeaderboardScore(string board, SteamID user, int score, params int[] details)
		{
			SetScore(_boards[FindOrCreate(board)], user, LeaderboardUploadScoreMethod.ForceUpdate, score, details);
		}

		int FindOrCreate(string name)
		{
			int index = _boards.FindIndex(b => b.name == name);
			if (index >= 0)
				return index;
			_boards.Add(new Board { name = name });
			return _boards.Count - 1;
		}

		Board Get(LeaderboardHandle handle)
		{
			int index = (int)handle.value - 1;
			return index >= 0 && index < _boards.Count ? _boards[index] : null;
		}

		/// <summary>
		/// Highest score first; an equal score ranks below the ones set before it.
		/// </summary>
		static void SetScore(Board board, SteamID user, LeaderboardUploadScoreMethod method, int score, int[] details)
		{
			Row old = board.rows.Find(r => r.user == user);
			if (old != null)
			{
				if (method == LeaderboardUploadScoreMethod.KeepBest && old.score >= score)
					return;
				board.rows.Remove(old);
			}
			Row row = new Row { user = user, score = score, details = details != null ? (int[])details.Clone() : new int[0] };
			int at = board.rows.FindIndex(r => r.score < score);
			board.rows.Insert(at < 0 ? board.rows.Count : at, row);
		}
	}

	/// <summary>
	/// The signed-in user's cloud files, kept across starts in the folder SteamCloud under the data folder.
	/// </summary>
	public class SteamCloud : ICloud
	{
		/// <summary>
		/// The folder of the stored files, under the data folder.
		/// </summary>
		static string Folder { get { return Path.Combine(Engine.dataPath, "SteamCloud"); } }

		/// <summary>
		/// Host side: whether the game and the account allow the cloud.
		/// </summary>
		public bool enabledForApplication = true;
		public bool enabledForAccount = true;

		public bool Exists(string file)
		{
			return File.Exists(Path.Combine(Folder, file));
		}

		public int GetSize(string file)
		{
			return Exists(file) ? (int)new FileInfo(Path.Combine(Folder, file)).Length : 0;
		}

		/// <summary>
		/// Copies up to size bytes of the file into buffer; returns the number copied.
		/// </summary>
		public int Read(string file, IntPtr buffer, int size)
		{
			if (!Exists(file))
				return 0;
			byte[] data = File.ReadAllBytes(Path.Combine(Folder, file));
			int count = Math.Min(size, data.Length);
			Marshal.Copy(data, 0, buffer, count);
			return count;
		}

		public bool Write(string file, IntPtr buffer, int size)
		{
			byte[] data = new byte[size];
			Marshal.Copy(buffer, data, 0, size);
			Directory.CreateDirectory(Folder);
			File.WriteAllBytes(Path.Combine(Folder, file), data);
			return true;
		}

		public bool IsEnabledForApplication()
		{
			return enabledForApplication;
		}

		public bool IsEnabledForAccount()
		{
			return enabledForAccount;
		}
	}
}

namespace ManagedSteam.CallbackStructures
{
	public struct UserStatsReceived
	{
		public Result Result;
	}

	public struct UserStatsStored
	{
		public Result Result;
	}

	public struct UserAchievementStored
	{
	}

	public struct LeaderboardFindResult
	{
		public LeaderboardHandle Leaderboard;
	}

	public struct LeaderboardScoresDownloaded
	{
		public LeaderboardHandle Leaderboard;
		public LeaderboardEntries Entries;
		public int EntryCount;
	}

	public struct LeaderboardScoreUploaded
	{
	}
}

namespace ManagedSteam.SteamTypes
{
	public enum Result
	{
		OK = 1,
		Fail = 2
	}

	public enum LeaderboardUploadScoreMethod
	{
		KeepBest = 1,
		ForceUpdate = 2
	}

	public enum LeaderboardDataRequest
	{
		Global,
		Friends
	}

	/// <summary>
	/// A Steam user id.
	/// </summary>
	public struct SteamID : IEquatable<SteamID>
	{
		public readonly ulong value;

		public SteamID(ulong value)
		{
			this.value = value;
		}

		public bool Equals(SteamID other) { return value == other.value; }
		public override bool Equals(object obj) { return obj is SteamID && Equals((SteamID)obj); }
		public override int GetHashCode() { return value.GetHashCode(); }
		public override string ToString() { return value.ToString(); }
		public static bool operator ==(SteamID a, SteamID b) { return a.value == b.value; }
		public static bool operator !=(SteamID a, SteamID b) { return a.value != b.value; }
	}

	/// <summary>
	/// Names a leaderboard found by FindLeaderboard; the default value names none.
	/// </summary>
	public struct LeaderboardHandle
	{
		internal readonly ulong value;

		internal LeaderboardHandle(int value)
		{
			this.value = (ulong)value;
		}
	}

	/// <summary>
	/// One downloaded row.
	/// </summary>
	public struct LeaderboardEntry
	{
		public SteamID User;
		public int Rank;
		public int Score;
	}

	/// <summary>
	/// The rows of one download, read with GetDownloadedLeaderboardEntry.
	/// </summary>
	public class LeaderboardEntries
	{
		internal class Item
		{
			public LeaderboardEntry entry;
			public int[] details;
		}

		internal readonly List<Item> items;

		internal LeaderboardEntries(List<Item> items)
		{
			this.items = items;
		}
	}
}
