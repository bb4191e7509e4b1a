/*
 * Abstract base for Unity components that authenticate a user against one named service.
 * Subclasses report results through the Authenticated callback and signal revoked tokens via
 * InvokeAuthInvalidated.
 */
using UnityEngine;

namespace MelriLor.PCubed.AppIntegration
{

    public abstract class AuthServiceHandler : MonoBehaviour
    {

        public delegate void Authenticated(bool successful, string token);

        public abstract string AuthServiceName { 
            get;
        }

        public abstract void AuthenticateUser(bool presentUi, Authenticated onAuth);

        public event System.Action<string> AuthTokenInvalidated;

        protected void InvokeAuthInvalidated(string token)
        {
            // The null check avoids an exception when nothing is subscribed.
            if (AuthTokenInvalidated != null) {
                AuthTokenInvalidated(token);
            }
        }
    }

}
