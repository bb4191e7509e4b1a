using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using MelriLor.Core;
using MelriLor.Core.Storage;
using MelriLor.Notifications;

using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using MelriLor.PCubed.Tasks;
using MelriLor.PCubed.AppIntegration;

/// <summary>
///  A singleton wrapper around the P cubed API
///  
/// </summary>
[RequireComponent(typeof(PCubedManager))]
public class FRPCubedManager : Singleton<FRPCubedManager>
{
	// Used to choose connection config
	[SerializeField]
	private ConnectionConfig m_testServerConnectionConfig = null;
	[SerializeField]
	private ConnectionConfig m_prodServerConnectionConfig = null;
	[SerializeField]
	private ConnectionConfig m_testServerStandaloneConnectionConfig = null;
	[SerializeField]
	private ConnectionConfig m_prodServerStandaloneConnectionConfig = null;

	public static event Action PCubedLoggedInEvent;
	public static event Action PCubedLoginFailedEvent;
	public static event Action RegisteredForPushNotificationsEvent;
	public static event Action PCubedRefreshServicesEvent;

	PCubedManager m_pCubed = null;

	ServerTaskMachine m_currentMachine = null;
	User m_storedUser = null;

	public bool LoggedIn { get; private set; }
	public bool LoggedInWithFacebook
	{
		get
		{
			User user = CoreObjectManager.ServiceManager.GetService<UserService>().CurrentUser;
			return user != null && user.IsAuthenticated && user.PrimaryAuthService.Type == "facebook";
		}
	}
	public Boolean UserBanned { get; private set; }
	public Boolean UserIsAuthenticated
	{
		get
		{
			User user = CoreObjectManager.ServiceManager.GetService<UserService>().CurrentUser;
			return user != null && user.IsAuthenticated && !user.IsAnonymous;
		}
	}
	public bool ClientOutOfDate { get; private set; }
	public bool RegisteredForPushNotifications { get; private set; }

	Timeout m_waitForReadyTimeout = null;

	bool m_awaitingPushRegistrationResult = false;

	public void Start()
	{
		// note: a lot of this is boiler plate

		UserBanned = false;

		// try to get a connection within a 30 seconds
		m_waitForReadyTimeout = new Timeout(30.0f);

		LoadUserFromStorage();

		// connect to PCubed manager - update for settings for facebook keys
		m_pCubed = GetComponent<PCubedManager>();

		// ready state changes updates the state of the connection
		m_pCubed.ReadyStateChanged += this.OnPCubedReadyStateChanged;

		// add callbacks to handle certain error codes from any server communication
		IRequestErrorHandler errorHandler = m_pCubed;

		// These five errors drop any running login machine and start a fresh auto-login through
		// OnBadSession.
		errorHandler.AddErrorHandler(Error.ServiceUnavailable, OnBadSession);
		errorHandler.AddErrorHandler(Error.Unknown, OnBadSession);
		errorHandler.AddErrorHandler(Error.InternalError, OnBadSession);
		errorHandler.AddErrorHandler(Error.InvalidSession, OnBadSession);
		errorHandler.AddErrorHandler(Error.ExpiredSession, OnBadSession);

		// Flag user as client out of date, so they cannot play whilst a network error popup shows
		errorHandler.AddErrorHandler(Error.OldAppVersion, OnPCubedError);
		// OldAppVersion also sets ClientOutOfDate; HTTPUnhandled only shows the error popup.
		errorHandler.AddErrorHandler(Error.HTTPUnhandled, OnPCubedError);
		errorHandler.AddErrorHandler(Error.PCubedTimeOut, OnPCubedTimeOut);

		errorHandler.AddErrorHandler(Error.UserBanned, OnUserBanned);

		// listen for state updates
		UserService userService = CoreObjectManager.ServiceManager.GetService<UserService>();
		userService.LoginChanged += OnPCubedLoginChanged;
		userService.UserModified += OnPCubedUserModified;

		PushNotifications.Instance.DeviceRegistered += OnRegisteredForPushNotifications;
		PushNotifications.Instance.DeviceRegistrationError += OnRegistrationForPushNotificationsFailed;

		// connect to the production standalone server
		ConnectionConfig config = m_testServerConnectionConfig;

		// Only the production standalone config is passed to Connect, whatever was assigned just
		// above.
		config = m_prodServerStandaloneConnectionConfig;
		m_pCubed.Connect(config);

		// set accept language AND server override for language header to be sent with future requests.
		CoreObjectManager.ServerConnection.SetLanguageAcceptHeader(SystemLanguageHeaderMappings.GetHeaderStringFromSystemLanguage(Application.systemLanguage));

		// Load Cloud Save Pre-emptied so that saved data later can be used when the user loads - if a cloud save is required
		Singleton<CloudSaveManager>.Instance.Initialise();
	}

	#region Push notifications
	public void RegisterForPushNotifications()
	{
		// Allows only one registration request at a time. The success and failure callbacks both
		// clear the flag, so without either one no new request is made.
		if (!m_awaitingPushRegistrationResult)
		{
			m_awaitingPushRegistrationResult = true;
			PushNotifications.Instance.RegisterDevice();
		}
	}
	#endregion

	public void SignInWithFacebook()
	{
		// check if we are busy signing something in
		if (m_currentMachine != null)
		{
			return;
		}

		// set the current machine to sign in with what ever login setting are set in the plist
		m_currentMachine = UserLoginTaskMachineFactory.CreateSignInWith();

		// start the machine
		m_currentMachine.Begin(OnLoginTaskComplete, new Dictionary<string, object>() { { "service", "facebook" } });
	}

	#region player preferences
	public void LoadUserFromStorage()
	{
		DictionaryValue userDict;
		if (KeyValueStorage.TryGetKeyValue("PCubedUser", out userDict))
		{
			// These casts throw if the stored entry lacks a key or holds a value of another type.
			string type = (string)userDict["Type"];
			string id = (string)userDict["ID"];
			string token = (string)userDict["Token"];
			m_storedUser = new User(type, id, token);

			// if we are storying an anon user we also need the guid string
			string anonToken;
			// The guid token is restored only for non-anonymous users, with the same string used
			// as both id and token.
			if(!m_storedUser.IsAnonymous && userDict.TryGetValue("AnonToken", out anonToken))
			{
				m_storedUser.AddAuthService("guid", anonToken, anonToken);
			}

			LogUserInfo(m_storedUser);
		}
	}

	public void SaveUserToStorage(User user)
	{
		if (user != null)
		{
			// Three is only the starting capacity; AnonToken may be added as a fourth key.
			Dictionary<string, Value> kv = new Dictionary<string, Value>(3);
			kv["Type"] = user.PrimaryAuthService.Type;
			kv["Token"] = user.PrimaryAuthService.Token;
			kv["ID"] = user.PrimaryAuthService.ID;

			// not also set the GUID if we can
			if (!user.IsAnonymous)
			{
				UserAuthService anonAuth = user.AllAuthServices.Find(uas => uas.Type == "guid");
				if (anonAuth != null)
				{
					kv["AnonToken"] = anonAuth.Token;
				}
			}
			
			KeyValueStorage.SetDictionary("PCubedUser", kv);
		}
	}
	#endregion

	#region events
	public void Update()
	{
		// handle connection timeout
		if (m_waitForReadyTimeout != null && m_waitForReadyTimeout.HasExpired())
		{
			// On expiry the timeout is only cleared; no error or retry happens here.
			m_waitForReadyTimeout = null;
		}
	}

	void OnPCubedReadyStateChanged(PCubedManager manager, bool isReady)
	{
		// reset timeout
		m_waitForReadyTimeout = null;

		if (isReady)
		{
			// check for user state
			DoAutoLogin();
		}
		else
		{
			ErrorTypes.LogError(PCubedErrorType.LostPCubedConnection);
			LoggedIn = false;
		}
	}

	/// <summary>
	/// When a request returns with bad session we need to log in again
	/// </summary>
	void OnBadSession(Request r)
	{
		// clear machine
		m_currentMachine = null;
		LoggedIn = false;
		DoAutoLogin();
	}

	/// <summary>
	/// When a request returns with an error, display it in a popup
	/// </summary>
	void OnPCubedError(Request r)
	{
		if (r.Status.PCubedError == Error.OldAppVersion)
		{
			ClientOutOfDate = true;
		}

		PopupManager.Instance.ShowError(r.Status.PCubedError, null);
	}

	void OnUserBanned(Request r)
	{
		UserBanned = true;

		PopupManager.Instance.ShowError(r.Status.PCubedError, null);
	}

	void OnPCubedTimeOut(Request r)
	{
	}

	void OnPCubedLoginChanged(User user)
	{
		if (user == null)
		{
			LoggedIn = false;
		}

	}

	void OnPCubedUserModified(User user)
	{
		SaveUserToStorage(user);
	}
	#endregion

	#region login
	void DoAutoLogin()
	{
		// Auto-login starts only when no machine is running, the connection is ready and the user
		// is not logged in.
		if (m_currentMachine == null && m_pCubed.IsReady && LoggedIn == false)
		{
			m_currentMachine = UserLoginTaskMachineFactory.CreateAutoLogin();
			if (m_storedUser == null)
			{
				// With no stored user, the machine starts without a "user" entry.
				m_currentMachine.Begin(OnLoginTaskComplete, null);
			}
			else
			{
				m_currentMachine.Begin(OnLoginTaskComplete, new Dictionary<string, object>() { { "user", m_storedUser } });
			}
		}
	}

	void OnLoginTaskComplete(ServerTaskMachine machine)
	{
		// clear machine
		m_currentMachine = null;


		// new uesr so clear out the inbox
		InboxManager.Instance.ClearMessages();

		// do stuff depending upon if the login if it's favorable
		if (machine.TaskResult == TaskStatus.OK)
		{
			// set obtain the user and save it to user prefs
			User user;
			// On OK without a "user" entry, neither the success nor the failure path runs, so
			// LoggedIn stays as it was and no event is raised.
			if (machine.MachineMetaData.TryGetTypedValue("user", out user))
			{
				SaveUserToStorage(user);
				OnUserLoginSucceeded();
			}
			else
			{
				Log.Warning("Could not find user information from successful login.");
			}
		}
		else
		{
			OnUserLoginFailed();
		}
	}

	public void OnUserLoginSucceeded()
	{
		LoggedIn = true;

		// save a copy of the user for auto login
		m_storedUser = CoreObjectManager.ServiceManager.GetService<UserService>().CurrentUser;

		if (m_storedUser != null)
		{
			LogUserInfo(m_storedUser);
			// The alias is copied from the profile after the user is logged, so the log line shows
			// the earlier alias.
			m_storedUser.Alias = Profile.PlayerProfile.PCubed.Alias;
		}

		// update the FB upsell if logged in with fb
		if (LoggedInWithFacebook)
		{
			Profile.PlayerProfile.GameSettings.FacebookUpsellSeen = true;
			Profile.PlayerProfile.GameSettings.FacebookUpsellUsed = true;
		}

		// The profile is told about the login before the alias is sent and the profile is saved.
		Profile.PlayerProfile.PCubed.LoggedIn(m_storedUser, false);

		// send alias in case we need to save one
		UserAlias.Instance.SendAliasToPCubed();

		// refresh the security score
		SecurityScore.Instance.UpdateSecurityScore();

		// refresh the time on login
		CoreObjectManager.ServiceManager.GetService<TimeService>().Synchronise(false);

		// try to save the profile straight away
		Profile.PlayerProfile.Save();

		// Listeners run only after the profile save has been requested.
		if (PCubedLoggedInEvent != null)
		{
			PCubedLoggedInEvent();
		}
	}
	private void OnUserLoginFailed()
	{
		User user = CoreObjectManager.ServiceManager.GetService<UserService>().CurrentUser;
		// A failed login still counts as logged in if UserService holds a current user.
		LoggedIn = user != null;

		if (LoggedIn)
		{
			LogUserInfo(user);
		}

		// refresh the time on login
		CoreObjectManager.ServiceManager.GetService<TimeService>().Synchronise(false);

		if (PCubedLoginFailedEvent != null)
		{
			PCubedLoginFailedEvent();
		}
	}

	void OnRegisteredForPushNotifications(string pushToken)
	{
		RegisteredForPushNotifications = true;
		m_awaitingPushRegistrationResult = false;

		if (RegisteredForPushNotificationsEvent != null)
		{
			RegisteredForPushNotificationsEvent();
		}
	}

	void OnRegistrationForPushNotificationsFailed(string error)
	{
		Log.Warning("Failed to register device for push notifications - error: " + error);
		RegisteredForPushNotifications = false;
		m_awaitingPushRegistrationResult = false;
	}

	void LogUserInfo(User user)
	{
		if(user == null)
		{
			return;
		}

		string loginDebugInfo = string.Format("PCubed | LoggedIn as - Alias:{0}, PrimAuthType:{1}, IsAnon:{2}, IsAuth:{3}, PCubedID: {4}",
						user.Alias, user.PrimaryAuthService.Type, user.IsAnonymous, user.IsAuthenticated, user.PCubedID);

		Log.Debug(loginDebugInfo);
	}

	#endregion
}
