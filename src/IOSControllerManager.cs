/*
 * Tracks whether a game controller is connected and whether it is a remote. ControllerStateChanged
 * is raised only when the connected state flips. Start assumes a controller is present, and
 * CheckForControllers, when run as a coroutine, polls joystick names every 5 seconds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Rewired;

public class IOSControllerManager : MelriLor.Core.Singleton<IOSControllerManager>
{
	public event Action<bool> ControllerStateChanged;
	[SerializeField]
	private bool m_controllersConnected = false;

	[SerializeField]
	private bool m_enableKeyboardAsController = false;

	public bool ControllersEnabled
	{
		get
		{
			return m_controllersConnected;
		}
	}

	public bool RemoteEnabled { get; private set; }

	void Start()
	{
		RemoteEnabled = false;
		m_controllersConnected = true;
	}

	IEnumerator CheckForControllers()
	{
		while (true)
		{
			string[] controllers = Input.GetJoystickNames();
			
			bool valid = false;
			RemoteEnabled = false;
			
			foreach (string controller in controllers)
			{
				// Empty names are skipped, and only the first non-empty name is checked for being
				// a remote.
				if (controller.Length > 0)
				{
					valid = true;
					
					if (IsRemote(controller))
					{
						RemoteEnabled = true;
					}
					break;
				}
			}

			if (!m_controllersConnected && valid)
			{
				m_controllersConnected = true;
				Debug.Log("Connected");
				if(ControllerStateChanged != null)
				{
					ControllerStateChanged (true);
				}
			}
			else if (m_controllersConnected && !valid)
			{
				m_controllersConnected = false;
				Debug.Log("Disconnected");
				if(ControllerStateChanged != null)
				{
					ControllerStateChanged (false);
				}
			}
			
			yield return new WaitForSeconds(5.0f);
		}
	}
	
	static bool IsRemote(string joystick)
	{
		string[] controllerID = joystick.Split(' ');
		
		// A name counts as a remote when its fifth space-separated word is exactly "Remote": for
		// example, "A B C D Remote".
		if(controllerID.Length >= 5 && controllerID[4] == "Remote")
		{
			return true;
		}
		return false;
	}
}
