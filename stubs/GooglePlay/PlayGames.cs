// Stand-in for the Play Games sign-in plug-in (a sign-in service, not rebuilt): sign-in answers
// yes, and every score, progress and increment reported after it is recorded, not sent.
using System;
using System.Collections.Generic;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled;

		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

		public bool IsAuthenticated { get; private set; }

		/// <summary>Each report made while signed in: its kind, the leaderboard or achievement id, and the value.</summary>
		public List<string> Reports { get; } = new List<string>();

		public void Authenticate(Action<bool> callback)
		{
			IsAuthenticated = true;
			callback(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback) { Record("score " + board + " " + score, callback); }
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) { Record("progress " + achievementID + " " + progress, callback); }
		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback) { Record("increment " + achievementID + " " + steps, callback); }

		void Record(string report, Action<bool> callback)
		{
			if (IsAuthenticated) Reports.Add(report);
			if (callback != null) callback(IsAuthenticated);
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public interface OnStateLoadedListener
	{
		void OnStateLoaded(bool success, int slot, byte[] data);
	}

	public interface AppStateClient
	{
		void LoadState(int slot, OnStateLoadedListener listener);
		void UpdateState(int slot, byte[] data, OnStateLoadedListener listener);
	}
}

namespace GooglePlayGames.OurUtils
{
	public static class Misc
	{
		/// <summary>The value itself; a null value throws.</summary>
		public static T CheckNotNull<T>(T value)
		{
			if (value == null) throw new ArgumentNullException();
			return value;
		}
	}
}
