/*
 * Holds the serialised content of one native advert as a Unity asset, exposed through read-only
 * properties: its location, text fields, deep link, image resources per size and localised string
 * updates.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriLor.Core;

namespace MelriLor.Advertising
{
	/// <summary>
	/// Native ad.
	/// The main container for Native ad data.
	/// </summary>
	public class NativeAd : ScriptableObject
	{
		[SerializeField]
		private NativeAdLocation m_location;
		[SerializeField]
		private string m_title;
		[SerializeField]
		private string m_text;
		[SerializeField]
		private string m_buttonTitle;
		[SerializeField]
		private string m_deepLink;

		[SerializeField]
		private List<NativeAdResource> m_resources = new List<NativeAdResource>();

		[SerializeField]
		private List<LocalisedStringUpdate> m_localisedStringUpdates = new List<LocalisedStringUpdate>();

		public string Title
		{
			get
			{ 
				return m_title;
			}
		}

		public string Text
		{
			get
			{ 
				return m_text;
			}
		}

		public string ButtonTitle
		{
			get
			{ 
				return m_buttonTitle;
			}
		}

		public string DeepLink
		{
			get
			{ 
				return m_deepLink;
			}
		}

		public bool HasResources
		{
			get
			{ 
				// False for a null or empty list, so ResourceCount and GetTextureResource cope
				// with a missing list.
				return m_resources != null && m_resources.Count > 0;
			}
		}

		public int ResourceCount
		{
			get
			{ 
				return HasResources ? m_resources.Count : 0; 
			}
		}

		public List<NativeAdResource> Resources
		{
			get
			{ 
				return m_resources;
			}
		}

		public NativeAdLocation Location
		{
			get
			{ 
				return m_location;
			}
		}

		public List<LocalisedStringUpdate> LocalisedStringUpdates
		{
			get
			{ 
				return m_localisedStringUpdates;
			}
		}
		
		/// <summary>
		/// Returns the image of the first resource whose Size matches, or null when nothing matches
		/// or there are no resources.
		/// </summary>
		public Texture2D GetTextureResource(NativeAdSize size)
		{
			if( !HasResources ) 
			{ 
				return null; 
			}
			
			for( int i=0; i < ResourceCount; ++i)
			{
				if( m_resources[i].Size == size )
				{
					return m_resources[i].Image;
				}
			}

			return null;
		}
	}
}
