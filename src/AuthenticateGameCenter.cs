/*
 * Component that only holds one inspector-editable leaderboard index.
 */
using UnityEngine;
		
public class AuthenticateGameCenter : MonoBehaviour
{
	public int _leaderboardIndex;
}
