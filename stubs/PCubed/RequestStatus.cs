// Stand-in for the PCubed SDK: how a request to the game server ended.
namespace MelriLor.PCubed
{
	public class RequestStatus
	{
		public RequestStatus(Error error)
		{
			PCubedError = error;
		}

		public Error PCubedError { get; private set; }
	}
}
