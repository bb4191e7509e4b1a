using System;
using UnityEngine;
using UnityEngine.UI;
using MelriLor.Core;

/// <summary>
/// Debug display for profile sync information
/// </summary>
public class ProfileSyncDebugManager : Singleton< ProfileSyncDebugManager >
{
	/// <summary>
	/// These references are assigned in the Unity inspector. This class defines no behaviour of its
	/// own.
	/// </summary>
	[SerializeField] 
	private Boolean m_debugInfoVisible;

	[SerializeField] 
	private Text m_debugInfo;

	[SerializeField] 
	private Canvas m_debugCanvas;
}
