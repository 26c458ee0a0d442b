/*
 * Builds and draws a paged, vertically scrolling list of achievements inside the menu's scroll
 * window. OnGUI rebuilds every row from MB_PersistentData.m_instance on each GUI call through
 * CreateList. It then draws the rows inside a group placed at m_windowScrolling and handles the up
 * and down page buttons. Each row copies the window's template layout fields and fills in its own
 * icon and texts. Rows are stacked by adding the item spacing to a running offset, and the page
 * buttons move the inherited m_scrollOffset in whole pages.
 */
using UnityEngine;
using System.Collections.Generic;

public class MB_Menu_Window_Achievements : MB_Window
{

	[System.Serializable]
	public class MB_Menu_WindowItem
	{
		public MB_Menu.MB_Menu_Texture m_icon;
		public MB_Menu.MB_Menu_Texture m_line;
		public MB_Menu.MB_Menu_Text m_title;
		public MB_Menu.MB_Menu_Text m_description;
		public MB_Menu.MB_Menu_Text m_score;
		public bool m_special;

		/// <summary>
		/// Draws one row with every template rect moved down by offsetY, so all parts of a row move
		/// together; the title is red for special achievements.
		/// </summary>
		public void OnGUIDisplay(MB_Menu menu, float offsetY, int index, MB_PersistentData.MB_PlayerData player)
		{
			// Display icon
			Rect position;
			if(m_icon.m_texture != null)
			{
				position = m_icon.m_position;
				position.y += offsetY;
				GUI.DrawTexture(Utility_Misc.UpdateDimension(position), m_icon.m_texture);
			}

			// Display Line
			position = m_line.m_position;
			position.y += offsetY;
			GUI.DrawTexture(Utility_Misc.UpdateDimension(position), m_line.m_texture);

			// Display title
			position = m_title.m_position;
			position.y += offsetY;
			Utility_Misc.DrawText(Utility_Misc.UpdateDimension(position), m_title.m_text, menu.m_style02, false, 2, 2, m_special ? Color.red : Color.black , Color.black, TextAnchor.MiddleLeft, Vector3.one);

			// Display description
			position = m_description.m_position;
			position.y += offsetY;
			// m_style04 belongs to the menu and is used by other text, so word wrap is switched on
			// only for the description and put back right after; leaving it on would change those
			// other draws.
			bool wordWrap = menu.m_style04.wordWrap;
			menu.m_style04.wordWrap = true;
			Utility_Misc.DrawText(Utility_Misc.UpdateDimension(position), m_description.m_text, menu.m_style04, true, 2, 2, Color.white, Color.black, TextAnchor.UpperLeft, Vector3.one);
			menu.m_style04.wordWrap = wordWrap;
			
			// Display score
			position = m_score.m_position;
			position.y += offsetY;
			Utility_Misc.DrawText(Utility_Misc.UpdateDimension(position), m_score.m_text, menu.m_style01, true, 2, 2, Color.white, Color.black, TextAnchor.MiddleRight, Vector3.one);
		}
	}

	public Texture2D m_AchievementLocked;

	public MB_Menu.MB_Menu_Texture m_icon;
	public MB_Menu.MB_Menu_Texture m_line;
	public MB_Menu.MB_Menu_Text m_title;
	public MB_Menu.MB_Menu_Text m_description;
	public MB_Menu.MB_Menu_Text m_score;
	// List of all items to display
	List<MB_Menu_WindowItem> m_items = new List<MB_Menu_WindowItem>();

	// Buttons
	public MB_Menu_Button m_buttonUp;
	public MB_Menu_Button m_buttonDown;
	
	// Items number per page
	public int m_itemsPerPage = 5;

	public override void CreateList()
	{
		MB_Menu_WindowItem item;
		bool unlocked;
		m_items.Clear();
		for(int i = 0; i < MB_PersistentData.m_instance.m_achievementsSort.Length; i++)
		{
			MB_PersistentData.MB_Achievement achievement = MB_PersistentData.m_instance.m_achievements[MB_PersistentData.m_instance.m_achievementsSort[i]];
			// Non-special achievements always show their title, description and points, even while
			// locked; only special ones that are still locked get the placeholder texts.
			unlocked = !achievement.m_special || !MB_PersistentData.m_instance.IsAchievementLocked(MB_PersistentData.m_instance.m_achievementsSort[i]);
			item = new MB_Menu_WindowItem();
			// The icon and texts get their own copies of the templates because each row writes its
			// own texture or text; m_line is shared as it is, since rows only read it.
			item.m_icon = new MB_Menu.MB_Menu_Texture(m_icon);
			item.m_icon.m_texture = MB_PersistentData.m_instance.IsAchievementLocked(MB_PersistentData.m_instance.m_achievementsSort[i]) ? m_AchievementLocked : achievement.m_image;
			item.m_line = m_line;
			item.m_title = new MB_Menu.MB_Menu_Text(m_title);
			item.m_title.m_text = unlocked ? MB_PersistentData.m_instance.GetText(achievement.m_nameIndex) : "-----";
			item.m_description =  new MB_Menu.MB_Menu_Text(m_description);
			item.m_description.m_text = unlocked ? MB_PersistentData.m_instance.GetText(achievement.m_descriptionIndex) : string.Empty;
			item.m_score =  new MB_Menu.MB_Menu_Text(m_score);
			item.m_score.m_text = unlocked ? "" + achievement.m_points : "???";
            item.m_special = achievement.m_special;

			m_items.Add(item);
		}
		// Gives the inherited window code the number of rows just built.
		m_itemsNb = m_items.Count;
	}
	
	public override void OnGUIWindowDisplay(int windowId)
	{
		// Rows are laid out from the scroll offset relative to the window's top; each row adds the
		// spacing plus the item background height.
		float offsetY = m_scrollOffset - m_windowScrolling.y;
		for(int i = 0; i < m_items.Count; i++)
		{
			// Only rows whose icon overlaps the range 0 to the window height are drawn.
			if((m_items[i].m_icon.m_position.y + offsetY + m_items[i].m_icon.m_position.height > 0) && ((m_items[i].m_icon.m_position.y + offsetY) < m_windowScrolling.height))
			{
				m_items[i].OnGUIDisplay(m_menu, offsetY, i, MB_PersistentData.m_instance.m_player);
			}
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

		// Buttons
		if(m_buttonUp.GuiButton(Utility_Misc.UpdateDimension(m_buttonUp.m_position), string.Empty, m_buttonUp.m_style))
		{
			// Page height is GetItemHeight() * m_itemsPerPage, and m_scrollOffset becomes negative
			// as the list scrolls down. Example with page height 500: offset -1000 gives 999 / 500
			// truncated to 1, so the offset becomes -500; offset -700 also gives 1 and snaps back
			// to the top of its own page. The -1 keeps an offset lying exactly on a page boundary
			// from staying where it is.
			int itemTop = (int)((-m_scrollOffset - 1) / (GetItemHeight() * m_itemsPerPage));
			m_scrollOffset = -itemTop * GetItemHeight() * m_itemsPerPage;

			if(m_scrollOffset > 0)
			{
				m_scrollOffset = 0;
			}
		}
		if(m_buttonDown.GuiButton(Utility_Misc.UpdateDimension(m_buttonDown.m_position), string.Empty, m_buttonDown.m_style))
		{
			// Moves to the start of the next page: offset -700 with page height 500 gives 1 + 1 =
			// 2, so the offset becomes -1000; the result is then clamped so it is not below
			// GetItemsHeightScroll().
			int itemBot = (int)((-m_scrollOffset) / (GetItemHeight() * m_itemsPerPage)) + 1;
			m_scrollOffset = -itemBot * GetItemHeight() * m_itemsPerPage;

			if(m_scrollOffset > GetItemsHeightScroll())
			{
				itemBot = (int)GetItemsHeight();
			}

			if(m_scrollOffset < GetItemsHeightScroll())
			{
				m_scrollOffset = GetItemsHeightScroll();
			}

		}
	}
}
