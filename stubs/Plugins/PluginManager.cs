// Stands in for the way the Android plugins answer: a plugin call never answers inside the call;
// its answer is sent to the plugin's manager component, which raises the event on a later frame.
// Each manager type keeps its own answers, so an answer waits until that manager is in the scene.

using System;
using System.Collections.Generic;
using UnityEngine;

public class PluginManager<T> : MonoBehaviour where T : PluginManager<T>
{
	private static List<Action>	m_sent = new List<Action>();		//	Answers sent since this manager's last Update.
	private static List<Action>	m_ready = new List<Action>();		//	Answers raised on this manager's next Update.

	/// <summary>
	/// A new manager (a new game) starts with no answer left from an earlier one.
	/// </summary>
	public void Awake()
	{
		m_sent.Clear();
		m_ready.Clear();
	}

	protected static void Answer(Action answer)
	{
		m_sent.Add(answer);
	}

	/// <summary>
	/// An answer sent during frame N is raised at the earliest on frame N + 1, never inside the
	/// call that sent it nor inside the Update that moved it.
	/// </summary>
	public void Update()
	{
		List<Action> ready = m_ready;

		m_ready = m_sent;
		m_sent = new List<Action>();

		foreach (Action answer in ready)
			answer();
	}
}
