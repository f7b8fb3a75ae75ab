/*
 * Wraps CxApi.Play leaderboard calls so that a score can be posted silently or posted with the
 * leaderboard shown. If the player is signed in the UI opens at once. Otherwise
 * showLeaderBoardAfterPost is set, and the OnPostScore callback (subscribed in Awake, removed in
 * OnDestroy) opens the leaderboard after a successful post.
 */
using UnityEngine;

using CoreX;


public class GPGSInterface : MonoBehaviour {
	
	public enum enACHIEVEMENTS
	{
		TOTAL
	};
	
	bool showLeaderBoardAfterPost;
	
	public string _leaderBoardID = "LEADERBOARD_ID_PLACEHOLDER";
	
	void Awake() {
		CxApi.Play.OnPostScore += onPostScore;
	}

	void OnDestroy() {
		CxApi.Play.OnPostScore -= onPostScore;
	}

	void Authenticate ()
	{
		CxApi.Play.SignIn();
		
	}
	
	void ShowLeaderboard ()
	{
		// An empty id opens the list of all leaderboards.
		if (string.IsNullOrEmpty(_leaderBoardID))
		{
			//we don't have a leaderboard id
			CxApi.Play.ShowLeaderboardsUI(true);
		}else
		{
			//we do have a leaderboard id
			CxApi.Play.ShowLeaderboardUI(_leaderBoardID, true);
		}
		
	}
	
	public void SubmitScore (long score) {
		showLeaderBoardAfterPost = false;
		
		CxApi.Play.PostScore(_leaderBoardID, score, true);
	}
	
	
	public void ShowLeaderboardAndSubmitScore (int score)
	{
		if (CxApi.Play.IsSignedIn())
		{
			showLeaderBoardAfterPost = false;
			CxApi.Play.ShowLeaderboardUI(_leaderBoardID, true);
		}else
		{
			showLeaderBoardAfterPost = true;
		}
		
		CxApi.Play.PostScore(_leaderBoardID, score, true);
	}

	
	
	void onPostScore (bool success){
		if (success && showLeaderBoardAfterPost)
		{
			ShowLeaderboard();
		}
	}
}
