/*
 * Prefixes the app version with V on enable; an unknown version leaves the text unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using MelriLor.Core;

[RequireComponent (typeof (Text))]
public class ShowPackageVersion : MonoBehaviour
{
	void OnEnable()
	{
		if (Parameters.AppVersion != Parameters.UnknownParamString)
		{
			gameObject.GetComponent<Text>().text = "V" + Parameters.AppVersion;
		}
	}
}
