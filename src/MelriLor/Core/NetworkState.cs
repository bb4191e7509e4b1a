using System;

namespace MelriLor.Core
{
    public static class NetworkState
    {
        public enum Status
        {
            Online,
            Offline
        }

        public static event Action<Status> NetworkStateChanged;

        private static Status s_currentState = Status.Online;

        public static Status CurrentState
        {
            get { return s_currentState; }
        }

        public static bool IsOnline
        {
            get { return s_currentState == Status.Online; }
        }

        public static void SetState(Status state)
        {
            if (state == s_currentState)
            {
                return;
            }
            s_currentState = state;
            Log.Debug("NetworkState: " + state);
            if (NetworkStateChanged != null)
            {
                NetworkStateChanged(state);
            }
        }
    }
}
