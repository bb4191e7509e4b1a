using System;
using UnityEngine;

namespace Profile
{
    // Developer settings of this install, from Resources/PlayerSettings.
    public class PlayerSettings : ScriptableObject
    {
        [Serializable]
        public class Settings
        {
            public bool IgnoreRemoteConfigSettings;
        }

        private static PlayerSettings s_instance;

        public Settings Config = new Settings();

        public static PlayerSettings Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = Resources.Load<PlayerSettings>("PlayerSettings");
                    if (s_instance == null)
                    {
                        s_instance = CreateInstance<PlayerSettings>();
                    }
                }
                return s_instance;
            }
        }
    }
}
