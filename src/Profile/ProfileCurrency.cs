using MelriLor.Core;
using MelriLor.Core.Storage;

namespace Profile
{
    public class ProfileCurrency
    {
        public enum ChangeType
        {
            Awarded,
            Bought,
            Spent,
            Converted,
        }

        private readonly string m_key;
        private int m_current;

        public ProfileCurrency(string key)
        {
            m_key = key;
        }

        public int Current
        {
            get { return m_current; }
        }

        public bool CanAfford(int amount)
        {
            return amount >= 0 && m_current >= amount;
        }

        public void Spend(int amount, ChangeType type)
        {
            if (!CanAfford(amount))
            {
                Log.Warning(string.Format("{0}: cannot spend {1}, have {2}", m_key, amount, m_current));
                return;
            }
            m_current -= amount;
            Log.Debug(string.Format("{0}: -{1} ({2}) = {3}", m_key, amount, type, m_current));
        }

        public void Increase(int amount, ChangeType type)
        {
            Increase(amount, type, false);
        }

        // save: keep the new amount at once (awards from outside a run).
        public void Increase(int amount, ChangeType type, bool save)
        {
            if (amount <= 0)
            {
                return;
            }
            m_current = (int)System.Math.Min((long)m_current + amount, int.MaxValue);
            Log.Debug(string.Format("{0}: +{1} ({2}) = {3}", m_key, amount, type, m_current));

            if (save)
            {
                Save();
            }
        }

        public void Save()
        {
            KeyValueStorage.SetValue(m_key, m_current);
        }

        public void Load()
        {
            m_current = (int)KeyValueStorage.GetValue(m_key, 0);
        }

        public override string ToString()
        {
            return string.Format("ProfileCurrency: {0}:{1}", m_key, m_current);
        }
    }
}
