// Stand-in for the PCubed SDK: how a server task ended.
namespace MelriLor.PCubed.Tasks
{
	public enum TaskStatus
	{
		OK,
		Failed,
	}
}
