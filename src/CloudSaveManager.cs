using System;
using System.Collections.Generic;
using System.Linq;
using MelriLor.Core;
using MelriLor.Core.Storage;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using Profile;

/// <summary>
/// Keeps the player's save in the clouds (the PCubed cloud save and, on Steam, the Steam cloud) and
/// finds a conflict when a cloud save has got further than the local one: the player then picks a save.
/// </summary>
public class CloudSaveManager : Singleton<CloudSaveManager>
{
	public static event Action FinishedSaveRequestEvent;
	public static event Action FinishedResolvingConflictEvent;

	// The Steam cloud file SteamCloudManager keeps the KeyValueStorage journal in.
	private const string SteamCloudFile = "userdata";

	private bool m_initialised;
	private Timeout m_saveTimeout;
	private ConflictedCloudSave m_pcubedConflict;
	private ConflictedCloudSave m_cloudConflict;
	private Dictionary<string, KeyValue> m_pcubedSave;

	public bool HasConflict
	{
		get { return m_pcubedConflict != null || m_cloudConflict != null; }
	}

	public void Initialise()
	{
		if (m_initialised)
		{
			return;
		}
		m_initialised = true;
		m_saveTimeout = new Timeout(0.0f);

		ConflictedCloudSave cloudSave = ReadSteamCloudSave();
		if (cloudSave != null && cloudSave.HasProgressBeyond(CloudSaveHelper.GenerateClientConflictInfo()))
		{
			Log.Info("CloudSave: the Steam cloud save (" + cloudSave + ") has got further than this one.");
			m_cloudConflict = cloudSave;
		}
		FRPCubedManager.PCubedLoggedInEvent += ReadPCubedSave;
	}

	// At each login the PCubed cloud save is read back and compared with this one.
	private void ReadPCubedSave()
	{
		CoreObjectManager.ServiceManager.GetService<CloudSaveService>().Retrieve((success, values, status) =>
		{
			ConflictedCloudSave save = success ? CloudSaveHelper.GenerateConflictInfo(values.Where(pair => pair.Value is Value).ToDictionary(pair => pair.Key, pair => (object)pair.Value.ToString())) : null;
			if (save != null && save.HasProgressBeyond(CloudSaveHelper.GenerateClientConflictInfo()))
			{
				Log.Info("CloudSave: the PCubed save (" + save + ") has got further than this one.");
				m_pcubedConflict = save;
				m_pcubedSave = values;
			}
		});
	}

	public void ShowConflictPopup()
	{
		if (!HasConflict)
		{
			return;
		}
		UICloudConflictPopup popup = Singleton<PopupManager>.Instance.OpenPopup<UICloudConflictPopup>();
		if (popup != null)
		{
			popup.UpdateInfo(m_pcubedConflict, m_cloudConflict);
		}
	}

	public void Save()
	{
		Save(false);
	}

	// force: save now even if the last save was recent.
	public void Save(bool force)
	{
		if (HasConflict)
		{
			Log.Warning("CloudSave: not saving until the save conflict is resolved.");
			return;
		}
		if (m_saveTimeout != null && !force && !m_saveTimeout.HasExpired())
		{
			return;
		}

		CloudSaveService service = CoreObjectManager.ServiceManager.GetService<CloudSaveService>();
		if (service != null && Singleton<FRPCubedManager>.Instance.LoggedIn)
		{
			service.Synchronise();
			if (m_saveTimeout == null)
			{
				m_saveTimeout = new Timeout(0.0f);
			}
			m_saveTimeout.SetTimeout(Singleton<RemoteConfigManager>.Instance.Settings.MinTimeBetweenSuccessfulCloudSaves);
			m_saveTimeout.SaveTime();
		}

		if (FinishedSaveRequestEvent != null)
		{
			FinishedSaveRequestEvent();
		}
	}

	public void ResolveConflictWith(CloudSaveDataSource source)
	{
		Log.Info("CloudSave: resolving the conflict with the " + source + " save.");
		switch (source)
		{
			case CloudSaveDataSource.Cloud:
				RestoreFromSteamCloud();
				break;
			case CloudSaveDataSource.PCubed:
				if (m_pcubedConflict == null)
				{
					Log.Warning("CloudSave: there is no PCubed save to restore; keeping this one.");
				}
				else
				{
					KeyValueStorage.Execute(m_pcubedSave.ToList());
					PlayerProfile.Load();
				}
				break;
		}

		m_pcubedConflict = null;
		m_cloudConflict = null;
		Singleton<PopupManager>.Instance.ClosePopup<UICloudConflictPopup>();

		// Every copy now holds the chosen save.
		PlayerProfile.Save();
		KeyValueStorage.SaveToSteamCloud();
		Save(true);

		if (FinishedResolvingConflictEvent != null)
		{
			FinishedResolvingConflictEvent();
		}
	}

	private static bool SteamCloudAvailable()
	{
		return FeatureManager.IsFeatureEnabled(FeatureManager.Feature.Steamworks)
			&& SteamManager.Initialized
			&& Singleton<SteamCloudManager>.Instance.CloudEnabled()
			&& Singleton<SteamCloudManager>.Instance.HasCloudFile();
	}

	private static ConflictedCloudSave ReadSteamCloudSave()
	{
		if (!SteamCloudAvailable())
		{
			return null;
		}
		int size = Steamworks.SteamRemoteStorage.GetFileSize(SteamCloudFile);
		byte[] bytes = new byte[Math.Max(size, 0)];
		int read = Steamworks.SteamRemoteStorage.FileRead(SteamCloudFile, bytes, bytes.Length);
		if (read <= 0)
		{
			return null;
		}
		Array.Resize(ref bytes, read);
		return CloudSaveHelper.GenerateConflictInfo(CloudSaveHelper.ReadJournal(bytes));
	}

	// Checking the cloud file replays it into the KeyValueStorage; the profile is then read again from there.
	private static void RestoreFromSteamCloud()
	{
		byte[] bytes;
		if (!SteamCloudAvailable() || Singleton<SteamCloudManager>.Instance.RetrieveCloudData(out bytes) <= 0)
		{
			Log.Error("CloudSave: the Steam cloud save could not be read; keeping this one.");
			return;
		}
		PlayerProfile.Load();
	}
}
