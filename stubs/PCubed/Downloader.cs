// Stand-in for the PCubed SDK: downloads message payloads; the in-process server holds no asset bundles, so each answer has none.
using System;
using MelriLor.Core;
using MelriLor.PCubed.Services;
using UnityEngine;

namespace MelriLor.PCubed
{
	public class Downloader
	{
		public void DownloadPayload(PayloadDescription payload, object userData, Action<object, WWW> onDone)
		{
			Log.Debug("PCubed: payload not served: " + (payload != null ? payload.Url : "(none)"));
			NextFrame.Post(() => onDone(userData, null));
		}
	}
}
