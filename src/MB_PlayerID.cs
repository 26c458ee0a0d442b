/*
 * Fetches a player code for this device from a web service and saves it to the persistent player
 * data. The public GetPlayerID starts a coroutine. The coroutine sends a get request, parses the
 * XML reply with ReadXML into m_playerId, and sends a confirm request before it saves the code.
 */
using UnityEngine;
using System.Collections;

public class MB_PlayerID : MonoBehaviour {

	public string	m_urlGetPlayerId = string.Empty;

	private string	m_playerId = string.Empty;

	public void Start() 		//--------------------------------------------------------  Start ( )
	{
	}

	public void ReadXML (string str)		//--------------------------------------------------------  ReadXML ( )
	{
		XMLParser xml = new XMLParser (str);
		
		while (xml.Read()) 
		{
			// The tag match ignores case, and if several CODE tags appear, the last one read wins.
			if (xml.isOpeningTag && xml.tagName.ToUpper() == "CODE") 
			{
				m_playerId = xml.content;
			}
		}
	}

	private IEnumerator GetPlayerID(string url)		//--------------------------------------------------------  GetPlayerID ( )
	{
		WWW www = new WWW(url + "?action=get&device=" + OpenUDIDBinding.getIdentifier());
		
		yield return www;
		ReadXML(www.text);

		// The code is saved only after the confirm request has succeeded, and nothing is saved
		// when no code came back.
		if(m_playerId.Length > 0)
		{
			www = new WWW(url + "?action=confirm&code=" + m_playerId);

			yield return www;

			if(www.error == null)
			{
				MB_PersistentData.m_instance.m_player.m_id = m_playerId;
				MB_PersistentData.m_instance.SavePrefs (false);
			}
		}
	}

	public void GetPlayerID()		//--------------------------------------------------------  GetPlayerID ( )
	{
		StartCoroutine(GetPlayerID(m_urlGetPlayerId));
	}
}
