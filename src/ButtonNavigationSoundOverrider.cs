/*
 * Answers whether UI navigation in a given axis direction is allowed, using one inspector flag per
 * direction.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonNavigationSoundOverrider : MonoBehaviour 
{
	public bool Left;
	public bool Right;
	public bool Up;
	public bool Down;

	public bool AllowNavigation(AxisEventData axisEventData)
	{
		switch (axisEventData.moveDir)
		{
		case MoveDirection.Down:
			return Down;
		case MoveDirection.Left:
			return Left;
		case MoveDirection.Right:
			return Right;
		case MoveDirection.Up:
			return Up;
		}

		// Any direction not listed, such as MoveDirection.None, is refused.
		return false;

	}
}
