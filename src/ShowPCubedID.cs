/*
 * Shows the player's PCubedID on enable, leaving the number blank when the ID is zero.
 */
using UnityEngine;
using UnityEngine.UI;
using MelriLor.Core;

[RequireComponent(typeof(Text))]
public class ShowPCubedID : MonoBehaviour {


	void OnEnable()
	{
		long id = Profile.PlayerProfile.PCubed.PCubedID;
		gameObject.GetComponent<Text>().text = "PCubedID:" + ((id != 0)? id.ToString():string.Empty);
	}
}
