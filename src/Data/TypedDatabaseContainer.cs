using System;
using System.Collections.Generic;
using UnityEngine;


//
// Typed data containers
// These are implemented in the classes that implement that container type.
// To use these containers you need to create a class that implements one of the 
// base container types presented here.
//
namespace Data
{
	public abstract class TypedDatabaseContainer<T> : DatabaseContainer
	{
		public TypedDatabaseContainer() : base()
		{
			Data = new List<T>();
		}
		
		protected List<T> Data { get; set; }
		
		public int Count { get { return Data.Count; } }
		
		public T this[ int index ]
		{
			get
			{
				return Data[ index ];
			}
		}
		
		/// <summary>
		/// The int Random.Range excludes the max, so the index stays in range. Empty Data makes the
		/// indexer throw.
		/// </summary>
		public T GetRandom()
		{
			// Select data randomly
			int randomIndex = UnityEngine.Random.Range(0, Data.Count);
			return this[randomIndex];
		}
	}

	public abstract class EnumTypedDatabaseContainer<T,U> : DatabaseContainer
		where U: IComparable, IFormattable, IConvertible
	{
		/// <summary>
		/// One default slot per enum value, so every value has its own slot.
		/// </summary>
		public EnumTypedDatabaseContainer() : base()
		{
			Data = new List<T>();
			int numEnumValues = Enum.GetValues( typeof(U) ).Length;
			
			for( int i = 0; i < numEnumValues; ++i )
				Data.Add( default(T) );
		}
		
		protected List<T> Data { get; set; }
		
		public int Count { get { return Data.Count; } }
		
		public T this[ U index ]
		{
			get
			{
				// Indexes by numeric value, so the enum values must run from 0 to n-1 without
				// gaps.
				return Data[ index.ToInt32(null) ];
			}
		}
	}
}
