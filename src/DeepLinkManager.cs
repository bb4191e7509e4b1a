/*
 * Handles a link: a null or empty link is ignored, one starting with GameDeepLinkKey is not opened
 * externally, and any other goes to Application.OpenURL.
 */
using System;
using UnityEngine;
using MelriLor.Core;

public class DeepLinkManager : Singleton<DeepLinkManager>
{
    private const string GameDeepLinkKey = "fr"; 

    public void OpenDeepLink(string link)
    {
        if (string.IsNullOrEmpty(link))
        {
            return;
        }

        if (link.StartsWith(GameDeepLinkKey))
        {         
        }
        else
        {
            Application.OpenURL(link);
        }
    }
}
