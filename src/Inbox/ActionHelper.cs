/*
 * Values 0 to 14 cast straight to GameMessageAction; anything else becomes None.
 */
namespace Inbox
{
	public static class ActionHelper
	{
		public static GameMessageAction GetMessageAction(int action)
		{
			if (action < 0 || action >= 15)
			{
				return GameMessageAction.None;
			}
			return (GameMessageAction)action;
		}
	}
}
