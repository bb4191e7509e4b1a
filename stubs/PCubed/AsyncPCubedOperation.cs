// Stand-in for the PCubed SDK: a request in flight, polled by the caller.
namespace MelriLor.PCubed
{
	public class AsyncPCubedOperation<T>
	{
		public bool IsComplete { get; private set; }
		public bool IsSuccessful { get; private set; }

		internal void Complete(bool successful)
		{
			IsSuccessful = successful;
			IsComplete = true;
		}
	}
}
