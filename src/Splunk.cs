/*
 * Declares a singleton component whose Awake has an empty body, so it sets up no state of its own.
 */
using UnityEngine;
using MelriLor.Core;

public class Splunk : Singleton<Splunk>
{
    public void Awake()
    {
    }
}
