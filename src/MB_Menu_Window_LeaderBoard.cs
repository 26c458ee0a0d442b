/*
 * Draws the leaderboard as a vertically stacked list of rank, name, score and cup rows inside the
 * menu's scroll window. OnGUI rebuilds the rows from MB_PersistentData.m_instance.GetLeaderBoard()
 * on every GUI call, then draws them inside a group placed at m_windowScrolling. The row matching
 * the local player's rank gets a highlight texture behind it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MB_Menu_Window_LeaderBoard : MB_Window
{

	[System.Serializable]
	public class MB_Menu_WindowItem
	{
		public MB_Menu.MB_Menu_Texture m_special;
		public MB_Menu.MB_Menu_Text m_titleRank;
		public MB_Menu.MB_Menu_Text m_titleName;
		public MB_Menu.MB_Menu_Text m_titleScore;
		public MB_Menu.MB_Menu_Text m_titleWheel;

		public bool m_myself;

		/// <summary>
		/// Every field is drawn at its template rect moved down by offsetY; the highlight is drawn
		/// first so the texts appear over it.
		/// </summary>
		public void OnGUIDisplay(MB_Menu menu, float offsetY, int index, MB_PersistentData.MB_PlayerData player)
		{
			// Display background for myself
			Rect position;
			if(m_myself)
			{
				position = m_special.m_position;
				position.y += offsetY;
				GUI.DrawTexture(Utility_Misc.UpdateDimension(position), m_special.m_texture);
			}

			// Display rank
			position = m_titleRank.m_position;
			position.y += offsetY;
			Utility_Misc.DrawText(Utility_Misc.UpdateDimension(position), m_titleRank.m_text, menu.m_style02, true, 2, 2, Color.white, Color.black, TextAnchor.MiddleLeft, Vector3.one);
			
			// Display player name
			position = m_titleName.m_position;
			position.y += offsetY;
			Utility_Misc.DrawText(Utility_Misc.UpdateDimension(position), m_titleName.m_text, menu.m_style02, true, 2, 2, Color.white, Color.black, TextAnchor.MiddleCenter, Vector3.one);
			
			// Display score
			position = m_titleScore.m_position;
			position.y += offsetY;
			Utility_Misc.DrawText(Utility_Misc.UpdateDimension(position), m_titleScore.m_text, menu.m_style02, true, 2, 2, Color.white, Color.black, TextAnchor.MiddleCenter, Vector3.one);

			// Display cups
			position = m_titleWheel.m_position;
			position.y += offsetY;
			Utility_Misc.DrawText(Utility_Misc.UpdateDimension(position), m_titleWheel.m_text, menu.m_style02, true, 2, 2, Color.white, Color.black, TextAnchor.MiddleCenter, Vector3.one);

		}
	}
	
	// Specific menu rect
	public MB_Menu.MB_Menu_Texture m_backCoin;
	public MB_Menu.MB_Menu_Texture m_special;
	public MB_Menu.MB_Menu_Text m_titleRank;
	public MB_Menu.MB_Menu_Text m_titleName;
	public MB_Menu.MB_Menu_Text m_titleScore;
	public MB_Menu.MB_Menu_Text m_titleWheel;

	// List of all items to display
	List<MB_Menu_WindowItem> m_items = new List<MB_Menu_WindowItem>();

	public override void CreateList()
	{
		MB_Menu_WindowItem item;
		m_items.Clear();
		MB_LeaderBoard.MB_PlayerItem[] players = MB_PersistentData.m_instance.GetLeaderBoard().GetPlayers();
		for(int i = 0; i < players.Length; i++)
		{
			item = new MB_Menu_WindowItem();
			// The highlight template is shared between rows because rows only read it; the texts
			// are copied because each row writes its own.
			item.m_special = m_special;
			item.m_titleRank = new MB_Menu.MB_Menu_Text(m_titleRank);
			// Ranks are stored from zero and shown from one, so rank 0 is displayed as 1. A
			// negative rank keeps the row and its spacing but leaves all four texts empty.
			item.m_titleRank.m_text = players[i].m_rank >= 0 ? "" + (players[i].m_rank + 1) : string.Empty;
			item.m_titleName = new MB_Menu.MB_Menu_Text(m_titleName);
			item.m_titleName.m_text = players[i].m_rank >= 0 ? players[i].m_name : string.Empty;
			item.m_titleScore = new MB_Menu.MB_Menu_Text(m_titleScore);
			item.m_titleScore.m_text = players[i].m_rank >= 0 ? "" + players[i].m_score : string.Empty;
			item.m_titleWheel = new MB_Menu.MB_Menu_Text(m_titleWheel);
			item.m_titleWheel.m_text = players[i].m_rank >= 0 ? "" + players[i].m_cups : string.Empty;
			// A row is marked as the player's own only for a non-negative rank equal to
			// m_player.m_rank, so an empty row never gets the highlight, even if the player's rank
			// is negative.
			item.m_myself = players[i].m_rank >= 0 && players[i].m_rank == MB_PersistentData.m_instance.m_player.m_rank;
			
			m_items.Add(item);
		}
		
		m_itemsNb = m_items.Count;

	}
	
	public override void OnGUIWindowDisplay(int windowId)
	{
		// Players list
		float offsetY = m_scrollOffset - m_windowScrolling.y;
		// There is no visibility check here: every row is drawn and the surrounding group clips
		// whatever falls outside it.
		for(int i = 0; i < m_items.Count; i++)
		{
			// Display item
			m_items[i].OnGUIDisplay(m_menu, offsetY, i, MB_PersistentData.m_instance.m_player);
			offsetY += m_deltaY + m_backgroundItem.m_position.height;
		}	
	}
	
	public override void OnGUI()
	{
		GUI.depth = m_depth;
		
		// Update list
		CreateList();
		
		// Windows
		GUI.BeginGroup(Utility_Misc.UpdateDimension(m_windowScrolling));
		OnGUIWindowDisplay(0);
		GUI.EndGroup();
	}
}
