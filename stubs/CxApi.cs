// Stands in for CoreX's CxApi, the sign-in, leaderboard and ads service: a plain stand-in of that
// outside service. Nothing leaves the process: scores are kept here and every screen it would show
// is printed.
using System.Collections.Generic;
using UnityEngine;

namespace CoreX
{
	public static class CxApi
	{
		/// <summary>
		/// What IsFirstSession answers; the host or a test may set it.
		/// </summary>
		public static bool firstSession = true;

		public static bool IsFirstSession()
		{
			return firstSession;
		}

		/// <summary>
		/// For tests that run many scenes in one process: signed out, no boards, first session.
		/// </summary>
		public static void Reset()
		{
			firstSession = true;
			Play.Reset();
		}

		public static class Play
		{
			public static event System.Action<bool> OnPostScore;

			private static bool _signedIn;
			private static Dictionary<string, long> _boards = new Dictionary<string, long>();

			public static void SignIn()
			{
				_signedIn = true;
				Debug.Log("CxApi: signed in");
			}

			public static bool IsSignedIn()
			{
				return _signedIn;
			}

			/// <summary>
			/// Keeps the best score per leaderboard while signed in; refused while signed out.
			/// Every post raises OnPostScore with the outcome.
			/// </summary>
			public static void PostScore(string id, long score, bool x)
			{
				bool success = _signedIn;
				if(success)
				{
					long best;
					if(!_boards.TryGetValue(id, out best) || score > best)
					{
						_boards[id] = score;
					}
					Debug.Log("CxApi: posted score " + score + " to " + id);
				}
				else
				{
					Debug.Log("CxApi: score " + score + " to " + id + " refused, not signed in");
				}

				if(OnPostScore != null)
				{
					OnPostScore(success);
				}
			}

			public static void ShowLeaderboardUI(string id, bool x)
			{
				long best;
				if(_boards.TryGetValue(id, out best))
				{
					Debug.Log("CxApi: leaderboard " + id + ": " + best);
				}
				else
				{
					Debug.Log("CxApi: leaderboard " + id + ": no score");
				}
			}

			public static void ShowLeaderboardsUI(bool x)
			{
				Debug.Log("CxApi: leaderboards (" + _boards.Count + ")");
				foreach(KeyValuePair<string, long> board in _boards)
				{
					Debug.Log("CxApi: leaderboard " + board.Key + ": " + board.Value);
				}
			}

			internal static void Reset()
			{
				_signedIn = false;
				_boards.Clear();
			}
		}

		public static class Ads
		{
			/// <summary>
			/// Raised when a rewarded video has played to its end.
			/// </summary>
			public static event System.Action OnRewardedVideoWatched;

			public static void ShowAd()
			{
				Debug.Log("CxApi: interstitial ad shown");
			}

			public static void ShowGetMoreGames()
			{
				Debug.Log("CxApi: more games shown");
			}

			public static bool HasRewardedVideo()
			{
				return true;
			}

			/// <summary>
			/// The video plays to its end at once, so OnRewardedVideoWatched is raised before this
			/// returns.
			/// </summary>
			public static void ShowRewardedVideo()
			{
				Debug.Log("CxApi: rewarded video shown");
				Debug.Log("CxApi: rewarded video watched");
				if(OnRewardedVideoWatched != null)
				{
					OnRewardedVideoWatched();
				}
			}
		}
	}
}
