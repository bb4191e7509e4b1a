// Stand-in for the Facebook SDK's sign-in: the player's Facebook account is the one signed in on this machine.
using System;
using MelriLor.PCubed.AppIntegration;

public class FacebookAuthHandler : AuthServiceHandler
{
	public override string AuthServiceName { get { return "facebook"; } }

	public override void AuthenticateUser(bool presentUi, Authenticated onAuth)
	{
		onAuth(true, "fb-" + Environment.UserName);
	}
}
