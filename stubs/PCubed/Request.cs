// Stand-in for the PCubed SDK: a request to the game server, as handed to the error handlers.
namespace MelriLor.PCubed
{
	public class Request
	{
		public Request(RequestStatus status)
		{
			Status = status;
		}

		public RequestStatus Status { get; private set; }
	}
}
