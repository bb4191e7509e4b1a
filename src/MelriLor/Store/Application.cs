using System;

namespace MelriLor.Store
{
    // The framework's application events. Kept beside its only user (ProductCatalogue) rather than in
    // MelriLor.Core, where it would clash with UnityEngine.Application in the files that import both.
    public static class Application
    {
        private static Action<bool> s_applicationPaused;
        private static PauseListener s_listener;

        public static event Action<bool> ApplicationPaused
        {
            add
            {
                if (s_listener == null)
                {
                    s_listener = new UnityEngine.GameObject("ApplicationPaused").AddComponent<PauseListener>();
                    UnityEngine.Object.DontDestroyOnLoad(s_listener.gameObject);
                }
                s_applicationPaused += value;
            }
            remove
            {
                s_applicationPaused -= value;
            }
        }

        // Hears the engine's OnApplicationPause message and raises ApplicationPaused.
        public class PauseListener : UnityEngine.MonoBehaviour
        {
            void OnApplicationPause(bool paused)
            {
                if (s_applicationPaused != null)
                {
                    s_applicationPaused(paused);
                }
            }
        }
    }
}
