// Part of the Unity engine stand-in: UnityEngine.Social and the UnityEngine.SocialPlatforms interfaces, with a plain local platform whose user is not signed in.
using System;

namespace UnityEngine.SocialPlatforms
{
	public enum UserScope
	{
		Global = 0,
		FriendsOnly = 1
	}

	public enum TimeScope
	{
		Today = 0,
		Week = 1,
		AllTime = 2
	}

	/// Scores from..from+count-1 of a board (1 is the top).
	public struct Range
	{
		public int from;
		public int count;

		public Range(int fromValue, int valueCount)
		{
			from = fromValue;
			count = valueCount;
		}
	}

	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IScore
	{
		string leaderboardID { get; set; }
		long value { get; set; }
		DateTime date { get; }
		string formattedValue { get; }
		string userID { get; }
		int rank { get; }
		void ReportScore(Action<bool> callback);
	}

	public interface ILeaderboard
	{
		bool loading { get; }
		string id { get; set; }
		UserScope userScope { get; set; }
		Range range { get; set; }
		TimeScope timeScope { get; set; }
		IScore localUserScore { get; }
		uint maxRange { get; }
		IScore[] scores { get; }
		string title { get; }
		void SetUserFilter(string[] userIDs);
		void LoadScores(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void LoadScores(string leaderboardID, Action<IScore[]> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		ILeaderboard CreateLeaderboard();
	}

	/// The platform Social starts with: a user who cannot sign in, boards that load no scores, and
	/// reports that do not go through. Every answer comes at once.
	internal sealed class LocalPlatform : ISocialPlatform
	{
		readonly LocalUser m_User = new LocalUser();

		public ILocalUser localUser { get { return m_User; } }

		public void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			if (callback != null) callback(new IScore[0]);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (callback != null) callback(false);
		}

		public ILeaderboard CreateLeaderboard() { return new LocalBoard(); }

		sealed class LocalUser : ILocalUser
		{
			public string userName { get { return "Local User"; } }
			public string id { get { return "0"; } }
			public bool authenticated { get { return false; } }

			public void Authenticate(Action<bool> callback)
			{
				// Always answers false here; Unity's own local platform signs its user in and
				// answers true, so scripts that work in Unity after signing in take their
				// signed-out path in this stub.
				if (callback != null) callback(false);
			}
		}

		sealed class LocalScore : IScore
		{
			public string leaderboardID { get; set; }
			public long value { get; set; }
			public DateTime date { get { return DateTime.Now; } }
			public string formattedValue { get { return value.ToString(); } }
			public string userID { get { return "0"; } }
			public int rank { get { return 0; } }

			public void ReportScore(Action<bool> callback)
			{
				if (callback != null) callback(false);
			}
		}

		sealed class LocalBoard : ILeaderboard
		{
			IScore m_LocalUserScore = new LocalScore();

			public LocalBoard()
			{
				id = "";
				range = new Range(1, 10);
				userScope = UserScope.Global;
				timeScope = TimeScope.AllTime;
			}

			public bool loading { get { return false; } }
			public string id { get; set; }
			public UserScope userScope { get; set; }
			public Range range { get; set; }
			public TimeScope timeScope { get; set; }
			/// Unranked (rank 0) until scores load, which they never do here.
			public IScore localUserScore { get { return m_LocalUserScore; } }
			public uint maxRange { get { return 0; } }
			public IScore[] scores { get { return new IScore[0]; } }
			public string title { get { return id; } }

			public void SetUserFilter(string[] userIDs) { }

			public void LoadScores(Action<bool> callback)
			{
				if (callback != null) callback(false);
			}
		}
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	/// Social.Active starts as a local platform whose user is not signed in; the host may set its own.
	public static class Social
	{
		static ISocialPlatform s_Active;

		public static ISocialPlatform Active
		{
			get
			{
				if (s_Active == null) s_Active = new LocalPlatform();
				return s_Active;
			}
			set { s_Active = value; }
		}

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static ILeaderboard CreateLeaderboard() { return Active.CreateLeaderboard(); }

		public static void LoadScores(string leaderboardID, Action<IScore[]> callback) { Active.LoadScores(leaderboardID, callback); }

		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }

		internal static void ResetState()
		{
			s_Active = null;
		}
	}
}
