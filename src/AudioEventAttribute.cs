/*
 * Property attribute with two flags, true by default, for allowing SFX or music events on a field.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class AudioEventAttribute : PropertyAttribute
{
	public AudioEventAttribute(bool allowSFX = true, bool allowMusic = true)
	{
		AllowSFX = allowSFX;
		AllowMusic = allowMusic;
	}
	
	public bool AllowSFX { get; set; }
	public bool AllowMusic { get; set; }
}
