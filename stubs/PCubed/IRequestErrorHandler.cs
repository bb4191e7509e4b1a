// Stand-in for the PCubed SDK: takes callbacks for requests that end with a given error.
using System;

namespace MelriLor.PCubed
{
	public interface IRequestErrorHandler
	{
		void AddErrorHandler(Error error, Action<Request> handler);
	}
}
