/*
 * Counts pending services: each AddService raises the count, each ServiceFinished lowers it, and
 * reaching zero raises OnServicesFinished, which CheckServicesFinished can also trigger directly.
 */
using UnityEngine;

public class FRServiceWatcher
{
	public delegate void ServicesFinished();

	public event ServicesFinished OnServicesFinished;

	private int m_pendingServices;
	// Use this for initialization
	public FRServiceWatcher () {
		m_pendingServices = 0;
	}
	
	public void AddService()
	{
		m_pendingServices++;

	}

	public void CheckServicesFinished()
	{
		if(m_pendingServices == 0)
		{
			OnServicesFinished();
		}
	}

	public void ServiceFinished()
	{
		m_pendingServices--;
		CheckServicesFinished();
	}
}
