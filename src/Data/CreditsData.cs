/*
 * Loads credits lines from the Data/Credits text resource as tab-separated rows of text and entry
 * type.
 */
using UnityEngine;

namespace Data
{
	public class CreditsData : TypedDatabaseContainer<CreditsEntry>
	{
		public CreditsData() : base()
		{
			TextResource = "Data/Credits";
		}
		
		public override void Load ()
		{
			// Cleared first so calling Load again does not duplicate entries.
			Data.Clear();
			
			// Load the csv file once            
			TextAsset file = Resources.Load( TextResource ) as TextAsset;
			TSVFileReader entries = new TSVFileReader( file.text, skipHeader: true );
			
			for( int i = 0; i < entries.NumRows; i++ )
			{
				CreditsEntry entry = CreditsEntry.Create( entries );
				if( entry != null )
				{
					Data.Add( entry );
				}
			}
		}
	}

	public class CreditsEntry
	{
		public enum EntryType
		{
			Header=0,
			Entry=1,
			Space=2,
			Copyright=3,
			Version=4,

			Invalid,
		}
		
		public CreditsEntry()
		{}
		
		public string Text { get; private set; }
		public EntryType Type { get; private set; }
		
		/// <summary>
		/// Reads the text column, then the type column by name. An empty type returns null so the
		/// row is skipped, while an unknown name makes Enum.Parse throw.
		/// </summary>
		public static CreditsEntry Create( TSVFileReader data )
		{
			CreditsEntry entry = new CreditsEntry();
			entry.Text = data.GetString();
			
			string type = data.GetString();
			if(!string.IsNullOrEmpty(type))
			{
				entry.Type = (EntryType)System.Enum.Parse(typeof(EntryType), type);
			}
			else
			{
				return null;
			}
			
			return entry;
		}
	}
}
