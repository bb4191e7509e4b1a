/*
 * Singleton that manages the player's display alias. It filters text to letters, digits and
 * spaces, saves a changed alias to the profile, sends it to the online user service when logged
 * in, and raises a change event.
 */
using System;
using System.Text.RegularExpressions;

using MelriLor.Core;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using Profile;

public class UserAlias : Singleton<UserAlias>
{
	public static event Action UserAliasChangedEvent;
	
    public static string SanitiseAlias(string text)
    {
        // The case-insensitive class keeps A–Z, 0–9 and space, so "Ace_Pilot!" becomes "AcePilot".
        // ChangeAlias does not call this, so callers sanitise before passing text in.
        return Regex.Replace(text,"[^A-Z0-9 ]",string.Empty,RegexOptions.IgnoreCase);
    }

    public void ChangeAlias(string text)
    {
        if (string.IsNullOrEmpty(text))
            return;

        // Empty or unchanged text returns early, so no save, upload or event happens.
        if (text == Profile.PlayerProfile.PCubed.Alias)
            return;

        Profile.PlayerProfile.PCubed.Alias = text;
        Profile.PlayerProfile.Save();

        SendAliasToPCubed();

        if (UserAliasChangedEvent != null)
            UserAliasChangedEvent();
    }

    public void SendAliasToPCubed()
    {
        if (Singleton<FRPCubedManager>.Instance.LoggedIn)
        {
            // Sends only when logged in and the profile marks the alias dirty. On success the
            // callback refreshes the profile's login data with the returned user and saves again.
            if (Profile.PlayerProfile.PCubed.AliasDirty)
                CoreObjectManager.ServiceManager.GetService<UserService>().ChangeCurrentUserAlias(Profile.PlayerProfile.PCubed.Alias, OnAliasChanged);
        }
    }

    private void OnAliasChanged(bool success, User user, RequestStatus error)
    {
        if (success)
        {
            Profile.PlayerProfile.PCubed.LoggedIn(user,true);
            Profile.PlayerProfile.Save();
        }
    }
}
