/*
 * Pairs one string table value with the category it belongs to.
 */
using UnityEngine;
using Data;

namespace Data
{
	public struct StringTableEntry
	{
		public string Value;
		public string Category;
		
		public StringTableEntry( string new_value, string new_category )
		{
			Value = new_value;
			Category = new_category;
		}
	}
}
