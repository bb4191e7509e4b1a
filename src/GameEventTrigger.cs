/*
 * Passes calls on to shared systems: a noisy camera shake with a fixed first argument of 1.0 and
 * the given intensity, and coin or shard flashes on the garage currency display.
 */
using UnityEngine;

public class GameEventTrigger : MonoBehaviour
{
	public void _Camera_Shake( float intensity )
	{
        GameEventManager.Instance.CameraShakeNoisy( 1.0f, intensity );
	}

    public void _PlayCoinFlash()
    {
        UIController.Instance.HUD.GarageCurrencyDisplay.PlayCoinFlash();
    }

    public void _PlayShardFlash()
    {
        UIController.Instance.HUD.GarageCurrencyDisplay.PlayShardFlash();
    }
}
