// Stand-in for the PCubed SDK: server time (the machine clock, in UTC), reliable once synchronised.
using System;

namespace MelriLor.PCubed.Services
{
	public class TimeService
	{
		public enum Reliability
		{
			TimeUnreliable,
			TimeReliable,
		}

		public Reliability ServerTimeReliability { get; private set; }

		public DateTime ComputedCurrentServerTime
		{
			get { return DateTime.UtcNow; }
		}

		public void Synchronise(bool force)
		{
			Error error = CoreObjectManager.Check(false);
			CoreObjectManager.Answer(error, status =>
			{
				if (error == Error.NoError)
				{
					ServerTimeReliability = Reliability.TimeReliable;
				}
			});
		}
	}
}
