/*
 * Lazily creates one shared database that registers the string table and credits containers by
 * type, loads them all on first access and returns them through GetData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Data
{
	public class Database
	{
		private static Database m_instance = null;
		public static Database Instance
		{
			get
			{
				if(m_instance == null)
				{
					m_instance = new Database();
					m_instance.Load();
				}
				
				return m_instance;
			}
		}
		
		private Database ()
		{
			DataContainers = new Dictionary<Type, DatabaseContainer>();
			DataContainers.Add (typeof(StringTableData), new StringTableData());
			DataContainers.Add (typeof(CreditsData), new CreditsData());
		}
		
		Dictionary<Type, DatabaseContainer> DataContainers { get; set; }
		
		// Load all data in the containers
		public void Load()
		{
			// Load containers
			foreach (DatabaseContainer cont in DataContainers.Values) {
				cont.Load();            
			}
			
			// Initialise them
			foreach (DatabaseContainer cont in DataContainers.Values) {
				cont.Initialise();
			}
		}
		
		/// <summary>
		/// Looks up the exact registered type; any other type gives null.
		/// </summary>
		public T GetData<T>() where T : DatabaseContainer
		{
			if(DataContainers.ContainsKey(typeof(T)))
				return DataContainers[typeof(T)] as T;
			
			return null;
		}
	}
}
