/*
 * Holds one scene-wide set of authentication handlers and relays their token invalidations to
 * AuthTokenInvalidated listeners. It also logs the user out when the invalidated service is the
 * user's primary one. Start subscribes to each serialized handler, so handlers must be assigned
 * before Start runs.
 */
using UnityEngine;
using MelriLor.PCubed.Services;

namespace MelriLor.PCubed.AppIntegration
{
    public class AuthServiceManager : MonoBehaviour
    {

        private static AuthServiceManager s_authServiceManager = null;

        [SerializeField]
        private AuthServiceHandler[] m_authServiceHandlers = new AuthServiceHandler[0];

        public static AuthServiceManager Instance {
            get {
                // Lazy lookup: a manager created here starts with an empty handler array, so
                // GetAuthService returns null for any name.
                if (s_authServiceManager == null) {
                    s_authServiceManager = GameObject.FindObjectOfType<AuthServiceManager>();
                    if (s_authServiceManager == null) {
                        GameObject container = new GameObject("PCubed Auth Service Manager");
                        s_authServiceManager = container.AddComponent<AuthServiceManager>();
                    }
                }
                return s_authServiceManager;
            }
        }

        public delegate void AuthServiceTokenInvalidated(string serviceName, string token);
        public event AuthServiceTokenInvalidated AuthTokenInvalidated;

        public void Start()
        {
            foreach (AuthServiceHandler handler in m_authServiceHandlers) {
                // The lambda captures handler, so each invalidation is tagged with the name of the
                // handler that raised it.
                handler.AuthTokenInvalidated += ((string authToken) => {
                    OnAuthInvalidated(handler.AuthServiceName, authToken);
                });
            }
        }

        public AuthServiceHandler GetAuthService(string serviceName)
        {
            // Returns the first handler whose name matches exactly, or null when none does.
            return System.Array.Find(m_authServiceHandlers, (AuthServiceHandler authService) => {
                return authService.AuthServiceName == serviceName; 
            });
        }

        private void OnAuthInvalidated(string authServiceName, string authToken)
        {
            if (AuthTokenInvalidated != null) {
                AuthTokenInvalidated(authServiceName, authToken);
            }

            //Log out of the user account if the invalidated auth service is being used.
            UserService userService = CoreObjectManager.ServiceManager.GetService<UserService>();
            if (userService != null && userService.CurrentUser != null) {
                // Only the primary auth service's type decides logout; invalidating any other
                // service leaves the session intact.
                if(userService.CurrentUser.PrimaryAuthService.Type == authServiceName) {
                    userService.Logout();
                }
            }
        }

    }
}
