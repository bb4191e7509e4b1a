using System;
using UnityEngine;
using UnityEngine.Events;
using MelriLor.Core;

/// <summary>
/// The game's event hub: raisers invoke these delegates, listeners add themselves with += / -=.
/// Delegates that some raisers invoke without a null check start as no-ops.
/// </summary>
public class GameEventManager : Singleton<GameEventManager>
{
	// Markers
	public Action<GameObject, int> ApproachingBestDistanceMarker;
	public Action PassedBestDistanceMarker;
	public Action<GameObject, int> ApproachingLastDeathMarker;
	public Action PassedLastDeathMarker;
	public Action<GameObject, int, string> ApproachingOtherPlayerMarker;
	public Action PassedOtherPlayerMarker;
	public Action<GameObject> ApproachingSectionEndMarker;
	public Action PassedSectionEndMarker;
	public Action MarkersRemoved;

	// Camera
	public Action<float, float> CameraFlash;
	public Action<float> CameraShake;
	public Action<float, Vector3> CameraShakePositional = delegate { };
	public Action<float, Vector3> CameraShakeDirectional = delegate { };
	public Action<float, float> CameraShakeNoisy = delegate { };
	public Action<float> CameraFOVChange;
	public Action CannonballModeStarted;
	public Action CannonballModeEnded;

	// Game flow
	public Action<Game.GameState> StateChanged;
	public Action RunRetry;
	public Action DayResetEvent;
	public Action HangerEntered = delegate { };
	public Action EnteredResultsScreen;

	// Run
	public Action<int> CoinPickedUp;
	public Action<int> GemPickedUp = delegate { };
	public Action<Collision> ShipCrashedWith;
	public Action<PowerUpData> PowerUpActivated;
	public Action<PowerUpData> PowerUpDeactivated;

	// Level
	public Action<TileSet> ActivatePending;
	public Action<GameObject> LevelTileLoaded;
	public Action<float> EnteredSection;
	public Action<int> SectionReached;
	public Action<Vector3> LevelOriginMoved;
	public UnityEvent EndSection = new UnityEvent();
}
