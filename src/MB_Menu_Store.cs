/*
 * Draws the shop screen for one item category at a time and lets the player page through its
 * items, buy them with coins, equip characters, or start store-kit payments. m_buttonsState picks
 * the category and m_items holds that category's items from MB_PersistentData, with m_itemIndex as
 * the current position. Each time m_items is replaced the index is reset to 0, and the arrow
 * buttons keep it within the list. When a coin purchase cannot be covered, m_popupEnabled is set,
 * the rest of the screen is disabled, and OnGUIPopup is drawn last. Its Players variant also
 * offers a paid purchase of all characters.
 */
using System.Collections.Generic;
using UnityEngine;

public class MB_Menu_Store : MonoBehaviour 
{
	/// <summary>
	/// What the main button does for the current item: None hides it, Buy purchases it, and Equip
	/// selects an owned character.
	/// </summary>
	public enum MB_StoreItemState : int
	{
		MB_StateNone,
		MB_StateBuy,
		MB_StateEquip,
	}
	
	public int m_depth = 0;
	public GUIStyle m_style01;
	public Texture2D m_background;
	public Texture2D m_buttonBuyInactive;
	public Texture2D m_buttonBuyActive;
	public Texture2D m_buttonEquipInactive;
	public Texture2D m_buttonEquipActive;
	public Texture2D m_backgroundStore;
	public Texture2D m_backgroundStoreLock;
	public Texture2D[] m_buyAllCharacters;
	public Texture2D[] m_buyAllBonuses;
	public MB_Menu.MB_Menu_Texture m_backCoin = new MB_Menu.MB_Menu_Texture();
	public MB_Menu.MB_Menu_Texture m_title = new MB_Menu.MB_Menu_Texture();
	public MB_Menu.MB_Menu_Texture m_backStore = new MB_Menu.MB_Menu_Texture();
	public MB_Menu.MB_Menu_Texture m_backPrice = new MB_Menu.MB_Menu_Texture();
	public MB_Menu.MB_Menu_Texture m_coin = new MB_Menu.MB_Menu_Texture();
	public Rect m_loading = new Rect();
	public MB_Menu_Button m_back = new MB_Menu_Button();
	public MB_Menu_Button m_buttonLeft = new MB_Menu_Button();
	public MB_Menu_Button m_buttonRight = new MB_Menu_Button();
	public MB_Menu_Button m_buttonBuy = new MB_Menu_Button();
	public MB_Menu_Button m_buttonBuyAll = new MB_Menu_Button();
	public Rect m_coins = new Rect();
	public Rect m_price = new Rect();
	public Rect m_wheelRight = new Rect();
	public Texture2D m_charactersTextureOn;
	public Texture2D m_charactersTextureOff;
	public Texture2D m_bonusTextureOn;
	public Texture2D m_bonusTextureOff;
	public Rect m_buttonPlayers = new Rect();
	public Rect m_buttonBonus = new Rect();
	public Rect m_itemName = new Rect();
	public Rect m_itemDescription = new Rect();
	public Rect m_itemImage = new Rect();
	public float m_buyAllCharactersFps;
	public MB_Menu.MB_Menu_Texture m_popupBackground = new MB_Menu.MB_Menu_Texture();
	public MB_Menu.MB_Menu_Texture m_popupCharacters = new MB_Menu.MB_Menu_Texture();	
	public Texture2D m_popupTransparent;
	public Rect m_popupText = new Rect();
	public Rect m_popupTextOk = new Rect();
	public Rect m_popupBackgroundBonus = new Rect();
	public MB_Menu_Button m_popupOk = new MB_Menu_Button();
	public MB_Menu_Button m_popupBuyAll = new MB_Menu_Button();
	public Rect[] m_bonuses;
	public float m_wheelRightFps;
	private MB_Menu m_menu;
	/// <summary>
	/// The current category. Only the Players and Bonus tabs set it from the GUI; any other
	/// category comes from Start or SetButtonState.
	/// </summary>
	private MB_PersistentData.MB_ShopItemType m_buttonsState;
	private List<MB_PersistentData.MB_ShopItem> m_items;
	/// <summary>
	/// Index into m_items. It stays between 0 and Count - 1 because it is reset whenever the list
	/// is replaced and the arrows stop at both ends.
	/// </summary>
	private int m_itemIndex = 0;
	private bool m_popupEnabled = false;
	
	// Use this for initialization
	public void Start () 
	{
		m_menu = GameObject.Find("Menu").GetComponent<MB_Menu>();
		m_itemIndex = 0;
		// Loads the items of the default category, the enum's zero value unless SetButtonState was
		// already called.
		m_items = MB_PersistentData.m_instance.GetShopItems(m_buttonsState);
	}
	
	public void SetButtonState(MB_PersistentData.MB_ShopItemType val)
	{
		m_buttonsState = val;
		// The index is reset before the new list is used, so it cannot point past the end of a
		// shorter list.
		m_itemIndex = 0;
		m_items = MB_PersistentData.m_instance.GetShopItems(m_buttonsState);
	}
	
	/// <summary>
	/// all is true when the popup opens from the Players category; it then uses the larger
	/// background, adds a second text and the buy-all-characters offer.
	/// </summary>
	public void OnGUIPopup(bool all)
	{
		bool wordWrap = m_menu.m_style01.wordWrap;
		
		GUI.DrawTexture(Utility_Misc.UpdateDimension(Utility_Misc.m_screenRect), m_popupTransparent);
		
		Rect rect;
		
		if(all == true)
		{
			rect = new Rect(m_popupBackground.m_position);
		}
		else
		{
			rect = new Rect(m_popupBackgroundBonus);
		}
		
		GUI.DrawTexture(Utility_Misc.UpdateDimension(rect), m_popupBackground.m_texture);
		m_menu.m_style01.wordWrap = true;
		
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_popupText), MB_PersistentData.m_instance.GetText(1), m_menu.m_style01, true, 2, 2, Color.white, Color.black, TextAnchor.MiddleCenter, Vector3.one);
		
		if(all == true)
		{
			Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_popupTextOk), MB_PersistentData.m_instance.GetText(29), m_menu.m_style01, true, 2, 2, Color.white, Color.black, TextAnchor.MiddleCenter, Vector3.one);
		}
			
		m_menu.m_style01.wordWrap = wordWrap;
		
		if(m_popupOk.GuiButton(Utility_Misc.UpdateDimension(m_popupOk.m_position), "" + MB_PersistentData.m_instance.GetText(40), m_popupOk.m_style, false, m_menu.m_style01))
		{			
			m_popupEnabled = false;
		}
			
		if(all == true)
		{
			GUI.DrawTexture(Utility_Misc.UpdateDimension(m_popupCharacters.m_position), m_popupCharacters.m_texture);
			
			if(m_popupBuyAll.GuiButton(Utility_Misc.UpdateDimension(m_popupBuyAll.m_position), "" + MB_PersistentData.m_instance.GetText(41), m_popupBuyAll.m_style, false, m_menu.m_style01))
			{
				// Product 4 is the same buy-all-characters payment that OnGUI starts from its
				// buy-all button.
				MB_PersistentData.m_instance.GetStoreKit().MakePaiement(4);
				m_popupEnabled = false;
			}
		}
	}
	
	public void OnGUI()
	{	
		GUI.depth = m_depth;
		GUI.DrawTexture(Utility_Misc.UpdateDimension(Utility_Misc.m_screenRect), m_background);
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_backCoin.m_position), m_backCoin.m_texture);
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_title.m_position), m_title.m_texture);
		
		// The coin count is drawn before GUI.enabled is cleared, so it is not greyed out behind a
		// popup.
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_coins), "" + MB_PersistentData.m_instance.m_player.m_coins, m_menu.m_style01, true, 2, 2, Color.white, Color.black, TextAnchor.MiddleRight, Vector3.one * 1.4f);
		
		GUI.enabled = !m_popupEnabled;
		// Copies the shared menu font into this screen's tab style so the tab labels match the
		// other text.
		m_style01.font = m_menu.m_style01.font;
		
		GUIStyleState styleState = m_style01.active;
		Texture2D texture = m_buttonsState == MB_PersistentData.MB_ShopItemType.MB_TypePlayers ? m_charactersTextureOn : m_charactersTextureOff;
		m_style01.normal.background = texture;
		styleState.background = texture;
		
		// GUI.Toggle returns true every frame for the tab that is already on, so the list is
		// reloaded only when the category actually changes.
		bool selected = GUI.Toggle(Utility_Misc.UpdateDimension(m_buttonPlayers), m_buttonsState == MB_PersistentData.MB_ShopItemType.MB_TypePlayers, "" + MB_PersistentData.m_instance.GetText(35), m_style01);
		if(selected == true)
		{
			if(m_buttonsState != MB_PersistentData.MB_ShopItemType.MB_TypePlayers)
			{
				m_itemIndex = 0;
				m_items = MB_PersistentData.m_instance.GetShopItems(MB_PersistentData.MB_ShopItemType.MB_TypePlayers);
			}
			
			m_buttonsState = MB_PersistentData.MB_ShopItemType.MB_TypePlayers;
		}
		
		styleState = m_style01.active;
		texture = m_buttonsState == MB_PersistentData.MB_ShopItemType.MB_TypeBonus ? m_bonusTextureOn : m_bonusTextureOff;
		m_style01.normal.background = texture;
		styleState.background = texture;
		
		selected = GUI.Toggle(Utility_Misc.UpdateDimension(m_buttonBonus), m_buttonsState == MB_PersistentData.MB_ShopItemType.MB_TypeBonus, "" + MB_PersistentData.m_instance.GetText(36), m_style01);
		if(selected == true)
		{
			if(m_buttonsState != MB_PersistentData.MB_ShopItemType.MB_TypeBonus)
			{
				m_itemIndex = 0;
				m_items = MB_PersistentData.m_instance.GetShopItems(MB_PersistentData.MB_ShopItemType.MB_TypeBonus);
			}
			
			m_buttonsState = MB_PersistentData.MB_ShopItemType.MB_TypeBonus;
		}
		
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_backPrice.m_position), m_backPrice.m_texture);
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_coin.m_position), m_coin.m_texture);
		// Items of the Coins category are bought with real money, so their price shows as "$$$" in
		// yellow instead of a coin amount.
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_price), m_buttonsState != MB_PersistentData.MB_ShopItemType.MB_TypeCoins ? "" + m_items[m_itemIndex].m_price : "$$$", m_menu.m_style01, true, 2, 2, m_buttonsState != MB_PersistentData.MB_ShopItemType.MB_TypeCoins ? Color.white : Color.yellow, Color.black, TextAnchor.MiddleRight, Vector3.one);
		
		// Each m_bonuses rect shows one bonus icon, with the owned count drawn to its left. The
		// count rect is shifted by its own width plus 15, for example x 500 and width 40 give x
		// 445.
		for(int i = 0; i < m_bonuses.Length; i++)
		{
			Rect rect = new Rect(m_bonuses[i]);
			
			MB_PersistentData.MB_ShopItem bonus = MB_PersistentData.m_instance.GetShopItem(i, MB_PersistentData.MB_ShopItemType.MB_TypeBonus);
			GUI.DrawTexture(Utility_Misc.UpdateDimension(rect), bonus.m_icon);
			rect.x -= rect.width + 15.0f;
			Utility_Misc.DrawText(Utility_Misc.UpdateDimension(rect), "" + bonus.m_owned, m_menu.m_style01, true, 2, 2, Color.white, Color.black, TextAnchor.MiddleRight, Vector3.one);
		}
		
		MB_Menu_Store.MB_StoreItemState itemState = MB_Menu_Store.MB_StoreItemState.MB_StateNone;
		
		// A BuyForever item can always be bought again, and a BuyOnce item only while none is
		// owned. Otherwise an unequipped character can be equipped, and anything else leaves the
		// state at None.
		if(m_items[m_itemIndex].m_state == MB_PersistentData.MB_ShopItemState.MB_StateBuyForever || (m_items[m_itemIndex].m_state == MB_PersistentData.MB_ShopItemState.MB_StateBuyOnce && m_items[m_itemIndex].m_owned == 0))
		{
			itemState = MB_Menu_Store.MB_StoreItemState.MB_StateBuy;
		}
		else if(m_items[m_itemIndex].m_equiped == false && m_buttonsState == MB_PersistentData.MB_ShopItemType.MB_TypePlayers)
		{
			itemState = MB_Menu_Store.MB_StoreItemState.MB_StateEquip;
		}
		
		string description;
		
		// Items that cannot be bought yet show the locked background and generic text 2 instead of
		// their own description.
		if(m_items[m_itemIndex].m_buyable == true)
		{
			m_backStore.m_texture = m_backgroundStore;
			description = "" + MB_PersistentData.m_instance.GetText(m_items[m_itemIndex].m_descriptionIndex);
		}
		else
		{
			m_backStore.m_texture = m_backgroundStoreLock;
			description = MB_PersistentData.m_instance.GetText(2);
		}
		
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_backStore.m_position), m_backStore.m_texture);
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_itemName), "" + MB_PersistentData.m_instance.GetText(m_items[m_itemIndex].m_nameIndex), m_menu.m_style01, true, 2, 2, Color.white, Color.black, TextAnchor.MiddleCenter, Vector3.one);
		
		// The shared style02 has its word wrap turned on only for the description and then put
		// back.
		bool wordWrap = m_menu.m_style02.wordWrap;
		m_menu.m_style02.wordWrap = true;
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_itemDescription), description, m_menu.m_style02, true, 2, 2, Color.white, Color.black, TextAnchor.UpperCenter, Vector3.one);
		m_menu.m_style02.wordWrap = wordWrap;
		
		// Centres the item image in m_itemImage at its own pixel size. For example, a rect at x
		// 100 with width 200 and an image 120 wide gives x 140 and width 120.
		Rect position = new Rect(m_itemImage);
		position.x += (position.width - m_items[m_itemIndex].m_image.width) / 2.0f;
		position.y += (position.height - m_items[m_itemIndex].m_image.height) / 2.0f;
		position.width = m_items[m_itemIndex].m_image.width;
		position.height = m_items[m_itemIndex].m_image.height;
		GUI.DrawTexture(Utility_Misc.UpdateDimension(position), m_items[m_itemIndex].m_image);
		
		// itemState != 0 means not None, the first enum value.
		if(itemState != 0 && m_items[m_itemIndex].m_buyable == true)
		{
			bool isInterentAvailableForBuy = true;
			
			// Coin-pack items need the store kit to be available; other categories only need
			// enough coins.
			if(m_buttonsState == MB_PersistentData.MB_ShopItemType.MB_TypeCoins && MB_PersistentData.m_instance.GetStoreKit().CanBuy() == false)
				isInterentAvailableForBuy = false;
			
			if(isInterentAvailableForBuy == true)
			{
				if(itemState == MB_Menu_Store.MB_StoreItemState.MB_StateBuy)
				{
					m_buttonBuy.m_style.normal.background = m_buttonBuyInactive;
					m_buttonBuy.m_style.active.background = m_buttonBuyActive;
					// description is reused as the button label, because the item description has
					// already been drawn.
					description = MB_PersistentData.m_instance.GetText(37);
				}
				else
				{
					m_buttonBuy.m_style.normal.background = m_buttonEquipInactive;
					m_buttonBuy.m_style.active.background = m_buttonEquipActive;
					description = MB_PersistentData.m_instance.GetText(38);
				}
				
				if(m_buttonBuy.GuiButton(Utility_Misc.UpdateDimension(m_buttonBuy.m_position), "" + description, m_buttonBuy.m_style, false, m_menu.m_style01))
				{
					if(itemState == MB_Menu_Store.MB_StoreItemState.MB_StateBuy)
					{
						if(m_items[m_itemIndex].m_type != MB_PersistentData.MB_ShopItemType.MB_TypeCoins)
						{
							// When the player has too few coins, the popup opens instead of a
							// purchase.
							if(m_items[m_itemIndex].m_buyable == true && MB_PersistentData.m_instance.m_player.m_coins >= m_items[m_itemIndex].m_price)
							{
								MB_PersistentData.m_instance.BuyShopItem(m_items[m_itemIndex]);
								
								if(m_buttonsState == MB_PersistentData.MB_ShopItemType.MB_TypePlayers)
								{
									// Switching to Equip here makes the check below equip a newly
									// bought character in the same click.
									itemState = MB_Menu_Store.MB_StoreItemState.MB_StateEquip;
								}
							}
							else
							{
								m_popupEnabled = true;
							}
						}
						else
						{
							// For coin packs the item's index in the list is passed as the payment
							// product.
							MB_PersistentData.m_instance.GetStoreKit().MakePaiement(m_itemIndex);
						}
					}
					
					if(itemState == MB_Menu_Store.MB_StoreItemState.MB_StateEquip)
					{
						MB_PersistentData.m_instance.EquipShopItem(m_items[m_itemIndex], m_items);
					}

					// Preferences are saved after every click of this button, whatever the click
					// did.
					MB_PersistentData.m_instance.SavePrefs(false);
				}
			}
		}
		else if(m_buttonsState == MB_PersistentData.MB_ShopItemType.MB_TypePlayers && m_items[m_itemIndex].m_owned != 0)
		{
			// An owned character with no Buy or Equip action shows a fixed pressed-style button
			// labelled with text 39 in place of the clickable one.
			GUI.DrawTexture(Utility_Misc.UpdateDimension(m_buttonBuy.m_position), m_buttonEquipActive);
			GUI.Label(Utility_Misc.UpdateDimension(m_buttonBuy.m_position), "" + MB_PersistentData.m_instance.GetText(39), m_menu.m_style01);			
		}
		
		int frame = (int)((Time.time * m_wheelRightFps)) % m_menu.m_wheels.Length;
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_wheelRight), m_menu.m_wheels[frame]);
		
		// The index check comes first, so at the first item the left arrow is neither drawn nor
		// clickable; the right arrow likewise stops at the last item.
		if(m_itemIndex > 0 && m_buttonLeft.GuiButton(Utility_Misc.UpdateDimension(m_buttonLeft.m_position), "", m_buttonLeft.m_style))
		{
			m_itemIndex--;
		}
		
		if(m_itemIndex < m_items.Count - 1 && m_buttonRight.GuiButton(Utility_Misc.UpdateDimension(m_buttonRight.m_position), "", m_buttonRight.m_style))
		{
			m_itemIndex++;
		}
		
		// Buy-all is offered for Bonus, and for Players only while some character is not owned.
		if(m_buttonsState == MB_PersistentData.MB_ShopItemType.MB_TypeBonus || (m_buttonsState == MB_PersistentData.MB_ShopItemType.MB_TypePlayers && MB_PersistentData.m_instance.AreAllCharactersOwned() == false))
		{
			// While a store purchase is in progress, a loading text replaces the buy-all button.
			if(MB_PersistentData.m_instance.GetStoreKit().IsBuying() == false)
			{
				if(MB_PersistentData.m_instance.GetStoreKit().CanBuy() == true)
				{
					if(m_buttonsState == MB_PersistentData.MB_ShopItemType.MB_TypeBonus)
					{
						styleState = m_buttonBuyAll.m_style.normal;
						// The buy-all button cycles through its animation textures by elapsed
						// time, the same way as the wheel frames.
						texture = m_buyAllBonuses[(int)(Time.time * m_buyAllCharactersFps) % m_buyAllBonuses.Length];
						m_buttonBuyAll.m_style.active.background = texture;
						styleState.background = texture;
						description = MB_PersistentData.m_instance.GetText(53);
					}
					else
					{
						styleState = m_buttonBuyAll.m_style.normal;
						texture = m_buyAllCharacters[(int)(Time.time * m_buyAllCharactersFps) % m_buyAllCharacters.Length];
						m_buttonBuyAll.m_style.active.background = texture;
						styleState.background = texture;
						description = MB_PersistentData.m_instance.GetText(52);
					}
					
					if(m_buttonBuyAll.GuiButton(Utility_Misc.UpdateDimension(m_buttonBuyAll.m_position), description, m_buttonBuyAll.m_style, false, m_menu.m_style02))	
					{
						// Product 6 buys all bonuses and product 4 all characters.
						MB_PersistentData.m_instance.GetStoreKit().MakePaiement(m_buttonsState == MB_PersistentData.MB_ShopItemType.MB_TypeBonus ? 6 : 4);
					}
				}
			}
			else
			{
				Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_loading), MB_PersistentData.m_instance.GetText(54), m_menu.m_style01, true, 2, 2, Color.white, Color.black, TextAnchor.MiddleCenter, Vector3.one); 
			}
		}
		
		if(m_back.GuiButton(Utility_Misc.UpdateDimension(m_back.m_position), "", m_back.m_style))
		{
			m_menu.SetState(MB_Menu.MB_MenuState.MB_MenuStateMain);
		}
		
		// Lets the store kit draw its own GUI on top of the screen each pass.
		MB_PersistentData.m_instance.GetStoreKit().OnGUIDisplay();
		
		// GUI is re-enabled before the popup so its buttons respond.
		GUI.enabled = true;
		
		if(m_popupEnabled == true)
		{
			OnGUIPopup(m_buttonsState == MB_PersistentData.MB_ShopItemType.MB_TypePlayers);
		}
	}
}
