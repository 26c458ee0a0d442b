/*
 * Shows the level-select screen for the current world. CreateList builds one MB_Menu_Item per
 * level of MB_PersistentData's current world. It builds each item from the component's template
 * button, texts and cup rects, and fills it with that level's best time, score and lock state.
 * SetBackground loads the world's background texture by its number. OnGUI then draws the world's
 * cup total and has each item draw itself at the m_photos offset with the same index. Last it
 * draws two rotated labels and a back button to the world menu. No cards appear until CreateList
 * has run.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using MB_Menu_Texture = MB_Menu.MB_Menu_Texture;
using MB_Menu_Text = MB_Menu.MB_Menu_Text;
using MB_MenuState = MB_Menu.MB_MenuState;

public class MB_Menu_Level : MonoBehaviour
{
	public int m_depth;

	public Texture2D m_background;
	public MB_Menu_Texture m_backCoin;
	public MB_Menu_Texture m_arrow;
	public MB_Menu_Texture m_star;

	public MB_Menu_Button m_back;
	public MB_Menu_Button m_button;
	public Texture2D m_cupOnItem;
	public Rect[] m_cups;
	public MB_Menu_Texture m_padLock;
	public MB_Menu_Text m_level;
	public MB_Menu_Text m_time;
	public MB_Menu_Text m_score;
	public MB_Menu_Text m_timeT;
	public MB_Menu_Text m_scoreT;
	public MB_Menu_Text m_worldStars;

	public Vector2[] m_photos;
	
	public Rect m_final;
	public Rect m_stage;

	private MB_Menu m_menu;
	
	// MB_Menu_Item
	
	[System.Serializable]
	public class MB_Menu_Item
	{
		/// <summary>
		/// One level card. An item whose m_padLock holds a texture is treated as locked.
		/// </summary>
		public MB_Menu_Button m_button;
		public Texture2D m_cupOnItem;
		public Rect[] m_cups;
		public MB_Menu_Texture m_padLock;
		public MB_Menu_Text m_level;
		public MB_Menu_Text m_time;
		public MB_Menu_Text m_score;
		public MB_Menu_Text m_timeT;
		public MB_Menu_Text m_scoreT;
		
		/// <summary>
		/// Draws one card shifted by decal. A locked card draws its button image as a plain texture
		/// that cannot be clicked, and a padlock takes the place of the cups. Clicking an unlocked
		/// card stores index as the current level and loads that level in the current world.
		/// </summary>
		public void OnGUIDisplay(MB_Menu menu, int index, Vector2 decal, MB_PersistentData.MB_PlayerData player)
		{
			Vector2 l_vCenter; 
			Rect l_rect;
			Rect l_rectDecal;

			l_rect = new Rect();
			l_rectDecal = new Rect();
			// Every part of the card uses this offset. For a button 100 wide and decal (300, 50),
			// the offset is x = -300 + 50 = -250 and y = -50.
			l_rectDecal.x = -decal.x + (m_button.m_position.width/2.0f);
			l_rectDecal.y = -decal.y;

			// Button
			if (m_padLock==null || m_padLock.m_texture==null) {
				if (m_button.GuiButton(Utility_Misc.UpdateDimension(m_button.m_position, l_rectDecal), string.Empty, m_button.m_style)) {
					MB_PersistentData.m_instance.m_level = index;
					MB_PersistentData.m_instance.LoadLevel(MB_PersistentData.m_instance.m_world, MB_PersistentData.m_instance.m_level);
				}
			}
			else {
				GUI.DrawTexture(Utility_Misc.UpdateDimension(m_button.m_position, l_rectDecal), 
				                m_button.m_style.normal.background);
			}
			
			// Cups
			if (m_padLock==null || m_padLock.m_texture==null) {
				// The cups use fixed slots: m_cups[0] for IsGetCupLevelFinished, [1] for
				// IsGetCupLevelTime and [2] for IsGetCupLevelCoins. The coins check uses the
				// level's m_stars. Each cup is drawn only when its check passes, so m_cups needs
				// at least three entries.
				if (MB_PersistentData.m_instance.IsGetCupLevelFinished(MB_PersistentData.m_instance.m_world, index)) {
					GUI.DrawTexture(Utility_Misc.UpdateDimension(m_cups[0], l_rectDecal), m_cupOnItem);
				}
				if (MB_PersistentData.m_instance.IsGetCupLevelTime(MB_PersistentData.m_instance.m_world, index)) {
					GUI.DrawTexture(Utility_Misc.UpdateDimension(m_cups[1], l_rectDecal), m_cupOnItem);
				}
				if (MB_PersistentData.m_instance.IsGetCupLevelCoins(MB_PersistentData.m_instance.m_world, 
				                                                    index,
				                                                    MB_PersistentData.m_instance.m_worlds[MB_PersistentData.m_instance.m_world].m_levels[index].m_stars)) {
					GUI.DrawTexture(Utility_Misc.UpdateDimension(m_cups[2], l_rectDecal), m_cupOnItem);
				}
			}
			else {
				GUI.DrawTexture(Utility_Misc.UpdateDimension(m_padLock.m_position, l_rectDecal), m_padLock.m_texture);
			}
			
			// Rotations
			l_rect.x = m_button.m_position.x+(m_button.m_position.width/2);
			l_rect.y = m_button.m_position.y+(m_button.m_position.height/2);
			l_rect = Utility_Misc.UpdateDimension(l_rect, l_rectDecal);
			l_vCenter.x = l_rect.x;
			l_vCenter.y = l_rect.y;
			GUIUtility.RotateAroundPivot(2.0f, l_vCenter);

			// Texts
			Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_level.m_position, l_rectDecal), 
			                      m_level.m_text, 
			                      menu.m_style02, 
			                      false, 0, 0, new Color(0.92f, 0.31f, 0.12f), Color.black, TextAnchor.MiddleCenter);
			Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_timeT.m_position, l_rectDecal), 
			                      m_timeT.m_text, 
			                      menu.m_style03, 
			                      false, 0, 0, Color.black, Color.black, TextAnchor.MiddleLeft);
			Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_time.m_position, l_rectDecal), 
			                      m_time.m_text, 
			                      menu.m_style03, 
			                      false, 0, 0, Color.black, Color.black, TextAnchor.MiddleRight);
			Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_scoreT.m_position, l_rectDecal), 
			                      m_scoreT.m_text, 
			                      menu.m_style03, 
			                      false, 0, 0, Color.black, Color.black, TextAnchor.MiddleLeft);
			Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_score.m_position, l_rectDecal), 
			                      m_score.m_text, 
			                      menu.m_style03, 
			                      false, 0, 0, Color.black, Color.black, TextAnchor.MiddleRight);
			
			GUIUtility.RotateAroundPivot(-2.0f, l_vCenter);
		}
	}
	
	/// <summary>
	/// Emptied and refilled by CreateList. OnGUI draws one card per entry.
	/// </summary>
	private List<MB_Menu_Item> m_items = new List<MB_Menu_Item>(0);
	
	void Start()
	{
		m_menu = GameObject.Find("Menu").GetComponent<MB_Menu>();
	}
	
	public void SetBackground()
	{
		// World indices are zero-based, so world 0 loads Background_01 because "d2" pads to two
		// digits. If the resource is missing or is not a Texture2D, the as cast leaves
		// m_background null.
		string l_world = (MB_PersistentData.m_instance.m_world+1).ToString("d2");
		m_background = (Resources.Load("Bitmaps/Countries/Background_"+l_world) as Texture2D);
	}
	
	public void CreateList()
	{
		MB_Menu_Item l_item;
		MB_PersistentData.MB_PlayerDataWorld l_world;

		l_world = MB_PersistentData.m_instance.m_worlds[MB_PersistentData.m_instance.m_world];

		// Clearing first lets CreateList run again, for example for another world, without keeping
		// the old cards.
		m_items.Clear();

		for(int t=0; t<l_world.m_levels.Length; t++)
		{			
			// m_time is in seconds. For example, 83.5 becomes 01:23:500 below, and exactly 0 shows
			// as --:--:---.
			TimeSpan l_timeSpan = TimeSpan.FromSeconds(l_world.m_levels[t].m_time);			
			
			l_item = new MB_Menu_Item();
			// Each item gets new button and text objects built from the templates. The per-level
			// text set below goes to these objects, not to the template fields.
			l_item.m_button = new MB_Menu_Button(m_button);
			l_item.m_cups = new Rect[m_cups.Length];
			// Locked levels keep zeroed cup rects and no cup texture. OnGUIDisplay never draws
			// cups for them, because their m_padLock is set.
			if (l_world.m_levels[t].m_locked==false) {
				for(int u=0; u<m_cups.Length; u++)
				{
					l_item.m_cups[u] = new Rect(m_cups[u]);
					l_item.m_cupOnItem = m_cupOnItem;
				}
			}
			// This reference is the lock flag that OnGUIDisplay tests.
			l_item.m_padLock = (l_world.m_levels[t].m_locked ? m_padLock : null);
			l_item.m_level = new MB_Menu_Text(m_level);
			l_item.m_level.m_text = MB_PersistentData.m_instance.GetText(4)+" "+(t+1);
			l_item.m_time = new MB_Menu_Text(m_time);
			l_item.m_time.m_text = string.Empty+((l_world.m_levels[t].m_time==0.0f)?("--:--:---"):(l_timeSpan.Minutes.ToString("d2") + ":" + l_timeSpan.Seconds.ToString("d2") + ":" + l_timeSpan.Milliseconds.ToString("d3")));
			l_item.m_score = new MB_Menu_Text(m_score);
			// A score of 0 counts as no score and shows as dashes.
			l_item.m_score.m_text = string.Empty+((l_world.m_levels[t].m_score==0)?"-----":(string.Empty+l_world.m_levels[t].m_score));
			l_item.m_timeT = new MB_Menu_Text(m_timeT);
			l_item.m_timeT.m_text = MB_PersistentData.m_instance.GetText(5);
			l_item.m_scoreT = new MB_Menu_Text(m_scoreT);
			l_item.m_scoreT.m_text = MB_PersistentData.m_instance.GetText(6);
			m_items.Add(l_item);
		}
	}
	
	void OnGUI()
	{
		GUI.depth = m_depth;
		
		GUI.DrawTexture(Utility_Misc.UpdateDimension(Utility_Misc.m_screenRect), m_background);
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_backCoin.m_position), m_backCoin.m_texture);

		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_worldStars.m_position), 
		                      MB_PersistentData.m_instance.WorldGetglobalCups(MB_PersistentData.m_instance.m_world)+"/"+MB_PersistentData.m_instance.WorldGetglobalCupsMax(MB_PersistentData.m_instance.m_world), 
		                      m_menu.m_style01, 
		                      true, 2, 2, Color.white, Color.black, TextAnchor.MiddleLeft);
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_star.m_position), m_star.m_texture);

		for(int t=0; t<m_items.Count; t++)
		{
			// Card t is placed by m_photos[t], so m_photos needs at least as many entries as the
			// world has levels. The loop index t is also passed as the level index.
			m_items[t].OnGUIDisplay(m_menu, t, m_photos[t], MB_PersistentData.m_instance.m_player);
		}
		
		// These labels are drawn with a zero offset and tilted by -8 degrees through
		// DrawTextRotation. Their rects do not pass through UpdateDimension here.
		Utility_Misc.DrawTextRotation(m_final, new Rect(0.0f, 0.0f, 0.0f, 0.0f), -8.0f,
		                              MB_PersistentData.m_instance.GetText(7), 
		                              m_menu.m_style01);
		Utility_Misc.DrawTextRotation(m_stage, new Rect(0.0f, 0.0f, 0.0f, 0.0f), -8.0f,
		                              MB_PersistentData.m_instance.GetText(8), 
		                              m_menu.m_style01);

		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_arrow.m_position), m_arrow.m_texture);

		// Back
		if (m_back.GuiButton(Utility_Misc.UpdateDimension(m_back.m_position), string.Empty, m_back.m_style)) {
			m_menu.SetState(MB_MenuState.MB_MenuStateWorld, false);
		}
		
	}
}
