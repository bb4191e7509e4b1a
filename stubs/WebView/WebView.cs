// Stands in for the web-view plug-in: prints the address it would show; nobody is there to read it,
// so it is closed as soon as it is shown.
using System;
using UnityEngine;

public class WebView : IDisposable
{
	private readonly string m_closeImagePath;
	private Uri m_uri;
	private bool m_disposed;

	public event Action WebViewClosed;

	public WebView(string closeImagePath)
	{
		m_closeImagePath = closeImagePath;
	}

	public void Load(Uri uri)
	{
		m_uri = uri;
	}

	public void Show()
	{
		if (m_disposed)
			return;
		Debug.Log("WebView: " + m_uri + " (close button " + m_closeImagePath + ")");
		if (WebViewClosed != null)
			WebViewClosed();
	}

	public void Dispose()
	{
		m_disposed = true;
		m_uri = null;
	}
}
