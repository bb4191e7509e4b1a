using System.Collections;
using System.Collections.Generic;

namespace MelriLor.Core.Storage
{
    public class ListValue : KeyValue, IEnumerable<Value>
    {
        internal const string Tag = "list";

        private readonly List<Value> m_items;

        internal ListValue(IEnumerable<Value> items)
        {
            m_items = new List<Value>(items);
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        public Value this[int index]
        {
            get { return m_items[index]; }
        }

        public IEnumerator<Value> GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal override List<object> ToData()
        {
            List<object> items = new List<object>();
            foreach (Value item in m_items)
            {
                items.Add(item.ToData());
            }
            return new List<object> { Tag, items };
        }
    }
}
