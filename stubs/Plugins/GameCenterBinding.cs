// Stands in for the Game Center plugin (GameCenterBinding): only the two members the game calls
// outside UNITY_IPHONE; each call is printed.

using UnityEngine;

public static class GameCenterBinding
{
	public static void loadLeaderboardTitles()
	{
		Player.Log("GameCenterBinding.loadLeaderboardTitles");
	}

	public static void retrieveAchievementMetadata()
	{
		Player.Log("GameCenterBinding.retrieveAchievementMetadata");
	}
}
