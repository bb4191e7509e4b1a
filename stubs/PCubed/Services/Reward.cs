// Stand-in for the PCubed SDK: a claimed reward; each item's Data is the reward's JSON.
using System.Collections.Generic;
using System.Linq;

namespace MelriLor.PCubed.Services
{
	public class Reward
	{
		public class Item
		{
			public string Data { get; internal set; }
		}

		internal Reward(IEnumerable<string> items)
		{
			Items = items.Select(data => new Item { Data = data }).ToList();
		}

		public IList<Item> Items { get; private set; }
	}
}
