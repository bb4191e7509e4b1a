// Stand-in for the PCubed SDK: a server connection asset (the in-process server needs no address).
using UnityEngine;

namespace MelriLor.PCubed
{
	public class ConnectionConfig : ScriptableObject
	{
	}
}
