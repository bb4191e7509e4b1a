/*
 * Configures rendering for the current platform. From the inspector HDRMode it chooses between
 * FP16 HDR, RGBA8 low-definition HDR and plain LDR. It applies that choice to every enabled
 * camera's HDR flag, tonemapping and bloom, to the TOD sky and to the global HDR_RGBA8 shader
 * keywords. Awake runs this once with force, and Update re-runs it each frame but returns early
 * until m_HDRMode changes. Event handlers hooked in Start and released in OnDestroy set the far
 * clip distance on level activation and trim particles and ground shader LOD under the
 * low-resolution quality setting. A crash state makes the next Update turn down the death-sequence
 * particles.
 */
using UnityEngine;
using MelriLor.PCubed;

/// <summary>
/// Graphics manager.
/// Handles HDR mode etc.
/// </summary>
[ExecuteInEditMode]
public class GraphicsManager : MonoBehaviour
{
	/// <summary>
	/// Read-only trio of game scale, UI scale and Unity quality setting name, fixed at
	/// construction.
	/// </summary>
	private struct PlatformQualitySetting
	{
		public readonly float GameScaleFactor;
		public readonly float UIScaleFactor;
		public readonly string UnityQualitySetting;

		public PlatformQualitySetting (float gameScale, 
		                               float uiScale, 
		                               string qual)
		{
			GameScaleFactor = gameScale;
			UIScaleFactor = uiScale;
			UnityQualitySetting = qual;
		}
	}

	protected DeviceQualityManager m_qualityManager;

	public enum HDRMode {
		Off,
		StandardHDR,     // FP16 HDR
		LowDefinitionHDR // RGBA8 with limitations
	}
	/// <summary>
	/// Holds the last UpdateTestAtmostpheric return value, which is always m_replaceSkybox.
	/// </summary>
	bool m_lastToggle = false;

	/// <summary>
	/// Fallback far clip distance. OnActivatePending replaces it with the level's value unless that
	/// value is 0.
	/// </summary>
	private int m_farClipDistance = 4000;
	public int FarClipDistance
	{
		get {
			return m_farClipDistance;
		}
	}

	public Camera m_Camera;
	private ColorSpace m_lastColourSpace = ColorSpace.Uninitialized;
	
	bool m_platformRequiresManualsRGB = false;
	public HDRMode m_HDRMode;
	/// <summary>
	/// Mode used in the last UpdateColourRange pass. A mismatch with m_HDRMode makes the next
	/// Update rebuild the camera setup.
	/// </summary>
	private HDRMode m_lastHDR;

	/// <summary>
	/// True when HDR must run in 8-bit buffers: set for LowDefinitionHDR and for every iPhone
	/// build. It also decides whether OnActivatePending calls ToggleBlending.
	/// </summary>
	bool usingRGBA8 = false;

	public bool m_replaceSkybox = true;

	/// <summary>
	/// Set when the game enters Crash, and cleared once an Update has adjusted the death particles.
	/// </summary>
	private bool m_checkForDeathState = false;

	public GameObject m_skyDome;
	public GameObject m_sky;
	public GameObject m_sun;
	/// <summary>
	/// Guards Awake's setup so it runs once per instance.
	/// </summary>
	private bool m_initialized = false;

	/// <summary>
	/// Base boost emission rate. The low-resolution setting halves it to 50 per second for both
	/// flames and slip.
	/// </summary>
	private const int m_shipEmitBoostParticles = 100;

	void Awake() {

		if(!m_initialized)
		{
			m_initialized = true;
			// The quality manager is taken from this GameObject or added to it. It is initialised
			// here so that Start can call RefreshQualitySettings on it.
			m_qualityManager = GetComponent<DeviceQualityManager>();
			if(m_qualityManager == null) {
				m_qualityManager = gameObject.AddComponent<DeviceQualityManager>();
			}
			m_qualityManager.Initialise();

			
			bool halfSupported = SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf);
			Debug.Log("Supports ARGBHalf: " + halfSupported.ToString());
			
			// Sets the default sky: sky and sun on, atmosphere off.
			UpdateTestAtmostpheric(false);
			// m_lastHDR starts as Off, so without force an Off mode would never be applied on the
			// first pass.
			UpdateColourRange(true);
		}

	}

	// Use this for initialization
	void Start(){
		if(GameEventManager.Instance != null)
		{
			GameEventManager.Instance.LevelTileLoaded +=TileManager_OnLevelTileLoaded;
			GameEventManager.Instance.ActivatePending += OnActivatePending;
			GameEventManager.Instance.StateChanged += OnGameStateChanged;
		}
		m_qualityManager.RefreshQualitySettings();

		if(UIController.Instance != null)
		{
			UIController.Instance.Transitioner.ScreenTransitionComplete += OnScreenTransitionComplete;
		}

		if (Game.Instance.LightingSelector)
		{
			// Use event handler so when you switch the night/day/sandstorm setting, we can update that here too
			Game.Instance.LightingSelector.LightingChanged += OnLightingSettingChanged;
		}
	}

	void OnDestroy()
	{
		if(UIController.Instance != null)
		{
			UIController.Instance.Transitioner.ScreenTransitionComplete -= OnScreenTransitionComplete;
		}
		if(GameEventManager.Instance != null)
		{
			GameEventManager.Instance.StateChanged -= OnGameStateChanged;
			GameEventManager.Instance.ActivatePending-= OnActivatePending;
			GameEventManager.Instance.LevelTileLoaded-= TileManager_OnLevelTileLoaded;		
		}

		if (Game.Instance != null)
		{
			Game.Instance.LightingSelector.LightingChanged -= OnLightingSettingChanged;
		}
	}

	void ToggleBlending(GameObject obj)
	{
		// Only iPhone builds in LowDefinitionHDR mode rewrite materials. Every other case returns
		// untouched.
		if(obj == null || Application.platform != RuntimePlatform.IPhonePlayer)
		{
			return;
		}

		if(m_HDRMode != HDRMode.LowDefinitionHDR)
		{
			return;
		}

		MeshRenderer[] renderers = obj.GetComponentsInChildren<MeshRenderer>(true);

		foreach(MeshRenderer mR in renderers)
		{
			foreach(Material mat in mR.materials)
			{
				// Materials exposing both SrcMode and DstMode get BlendMode.One and
				// BlendMode.Zero. Materials lacking either property are left alone.
				if(mat.HasProperty("SrcMode") && mat.HasProperty("DstMode"))
				{
					mat.SetInt("SrcMode", (int)UnityEngine.Rendering.BlendMode.One);
					mat.SetInt("DstMode", (int)UnityEngine.Rendering.BlendMode.Zero);
				}
			}
		}
	}

	void TileManager_OnLevelTileLoaded(GameObject obj) {

	}

	/// <summary>
	/// With toogle false the sky and sun are active and the atmosphere child is off. With toogle
	/// true the atmosphere is on and the sky and sun are off. The sky dome itself is always
	/// activated and must carry TOD_Components. The return value is m_replaceSkybox, whatever
	/// toogle was.
	/// </summary>
	bool UpdateTestAtmostpheric(bool toogle) {
		bool makeAtmos = false;
		bool makeSky = true;
		bool makeSun = true;
		
		if(!toogle) {
			makeAtmos = false;
		} else {
			makeAtmos = true;
			makeSky = false;
			makeSun = false;
		}
		
		if(m_skyDome != null) {
			m_skyDome.SetActive(true);
			m_skyDome.GetComponent<TOD_Components>().Atmosphere.SetActive(makeAtmos);
		}
		if(m_sky != null) {
			m_sky.SetActive(makeSky);
		}
		if(m_sun != null) {
			m_sun.SetActive(makeSun);
		}

		return m_replaceSkybox;
	}

	void UpdateColourSpace()
	{
	}

	void UpdateColourRange(bool force = false)
	{
		if (m_HDRMode == m_lastHDR && !force)
			return;
		
		// The mode is recorded before the platform checks, so the stored value is the requested
		// mode even when the unknown-platform branch overrides it.
		m_lastHDR = m_HDRMode;
		
		bool useHDR = (m_HDRMode != HDRMode.Off);
		bool useFloat16 = false;
		
		usingRGBA8 = (m_HDRMode == HDRMode.LowDefinitionHDR);
		
		// Desktop players and editors use FP16 when the GPU supports the DefaultHDR render texture
		// format.
		if(Application.platform == RuntimePlatform.WindowsPlayer ||
		   Application.platform == RuntimePlatform.WindowsEditor ||
		   Application.platform == RuntimePlatform.OSXEditor ||
		   Application.platform == RuntimePlatform.OSXPlayer)
		{
			useFloat16 = true;
			if(!SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.DefaultHDR))
			{
				useFloat16 = false;
			}
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// iPhone always uses RGBA8, so even StandardHDR takes the low-definition path there.
			usingRGBA8 = true;
		}
		else
		{
			// Unknown platform!
			Debug.Log("Warning: Could not setup rendering for the correct platform");
			// Any other platform is forced to Off without touching cameras. Because m_lastHDR
			// still holds the requested mode, the next Update runs once more, records Off and
			// returns here again, and after that it stays idle.
			m_HDRMode = HDRMode.Off;
			return;
		}
		
		// Missing image effect or render texture support turns HDR off, as if the mode were Off.
		if(!SystemInfo.supportsImageEffects ||
		   !SystemInfo.supportsRenderTextures ||
		   !useHDR)
		{
			Debug.Log("Full HDR not supported or turned off");
			useFloat16 = false;
			useHDR = false;
		}
		
		// Full HDR is not supported on this platform - revert to RGBA8
		if(usingRGBA8 && useFloat16)
		{
			useFloat16 = false;
		}
		
		// Example: iPhone with StandardHDR gives useHDR true, usingRGBA8 true and useFloat16
		// false. Cameras keep hdr off, tonemapping uses LDR buffers, bloom is Approximate and
		// HDR_RGBA8_ON is enabled. A Windows player with DefaultHDR support gives camera HDR on,
		// bloom On and HDR_RGBA8_OFF. Camera.allCameras lists only enabled cameras.
		Camera[] cams = (Camera.allCameras);
		
		// Update each camera
		foreach(Camera c in cams)
		{
			c.hdr = useFloat16;

			FRTonemapping tone = c.GetComponent<FRTonemapping>();
			if(tone)
			{
				tone.enabled = useHDR;
				tone.usingLDRBuffers = usingRGBA8;
			}
		
			FRBloom bloom = c.GetComponent<FRBloom>();
			if(bloom)
			{
				bloom.hdr = useHDR ? HDRBloomMode.On : HDRBloomMode.Off;
				// Approximate replaces On when HDR runs in RGBA8 buffers.
				bloom.hdr = (useHDR && usingRGBA8) ?  HDRBloomMode.Approximate : bloom.hdr;
			}
		}
			
		Object sky = (Object.FindObjectOfType(typeof( TOD_Sky )));

		if(sky != null)
		{
			TOD_Sky s = sky as TOD_Sky;
			s.ColorSpace = TOD_ColorSpaceType.Linear;
			s.ColorRange = useHDR ? TOD_ColorRangeType.HDR : TOD_ColorRangeType.LDR;
		}
		
		// Exactly one of the two global keywords ends up enabled after every pass that reaches
		// this point.
		if(useHDR && usingRGBA8)
		{
			Shader.EnableKeyword("HDR_RGBA8_ON");
			Shader.DisableKeyword("HDR_RGBA8_OFF");
			Debug.Log("RGBA8 HDR is On");
		}
		else
		{
			Shader.EnableKeyword("HDR_RGBA8_OFF");
			Shader.DisableKeyword("HDR_RGBA8_ON");	
			Debug.Log("RGBA8 HDR is Off");
		}
		

		
		if(useFloat16 && useHDR)
		{
			Debug.Log("Full FP16 HDR enabled");
		}


	}

	void OnActivatePending(TileSet set) {
		if(set.Root == null || Game.Instance == null)
		{
			return;
		}
		
		m_farClipDistance = Game.Instance.LevelGenerator.ActiveSetMetaData.FarClipPlane;
		// A level value of 0 falls back to 4000.
		m_farClipDistance = (m_farClipDistance == 0) ? 4000 : m_farClipDistance;

		if(usingRGBA8)
		{
			GameObject player = GameObject.Find("Player");
			GameObject relative = GameObject.Find("RelativeOrigin");
			GameObject ground = GameObject.Find("LevelGenerator");

			ToggleBlending(player);
			ToggleBlending(ground);
			ToggleBlending(relative);
		}
		// Under the low-resolution setting: drop the surface dust, halve the boost emission,
		// disable the blue stream effect and cap the ground shader LOD.
		if(m_qualityManager.DeviceQuality.CurrentQualitySetting.UnityQualitySetting == DeviceQuality.LowResQuality)
		{
			//remove surface dust
			GameObject surfaceDust = GameObject.Find("SurfaceDust(Clone)");
			if(surfaceDust != null)
			{
				surfaceDust.SetActive(false);
			}
			
			//reduce effects on ship
			if(Ship.Instance != null)
			{
				GameObject effects = Ship.Instance.Effects.gameObject;
				ShipBoostSequence boostSequence = effects.GetComponent<ShipBoostSequence>();
				if(boostSequence != null)
				{
					boostSequence.boostFlamesEmitPerSecond = m_shipEmitBoostParticles/2;
					boostSequence.boostSlipEmitPerSecond = m_shipEmitBoostParticles/2;
					boostSequence.blueStreamEffectDisabled = true;
				}
			}

			SetShaderLOD(399);
		}


	}

	void OnGameStateChanged(Game.GameState state)
	{
		if(state == Game.GameState.Crash)
		{
			// Only flags the work; Update carries it out.
			m_checkForDeathState = true;
		}
		else
		{
			m_checkForDeathState = false;
		}
	}

	void SetupChromatica(ChromaticaStudio studio)
	{
		if(studio == null)
			return;
		
		studio.shaderRequiresManualsRGB = m_platformRequiresManualsRGB;
	}

	void OnGUI()
	{
		if(Debug.isDebugBuild)
		{
			if(m_HDRMode == HDRMode.Off)
			return;
			float posX = Screen.width - 200;
			float posY = 40;
			string mode = "HDR: " + m_HDRMode.ToString();
			mode += " (";
			mode +=	Shader.IsKeywordEnabled("HDR_RGBA8_ON") ? "RGBA8" : "FP16";
			if(SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf)) mode += "." ;
			mode += ")";
		}
	}

	void OnScreenTransitionComplete()
	{
		if(m_qualityManager.DeviceQuality.CurrentQualitySetting.UnityQualitySetting == DeviceQuality.LowResQuality)
		{
			GameObject uiParticles = GameObject.Find("UIParticles");
			if(uiParticles != null)
			{
				Transform blastParticles = uiParticles.transform.FindChild("blastPARTICLES");
				if(blastParticles != null)
				{
					ParticleSystem pS = blastParticles.gameObject.GetComponent<ParticleSystem>();
					if(pS != null)
					{
						// Under the low-resolution setting the UI blast particles emit 10 per
						// second, and the ground shader LOD is capped again after every screen
						// transition.
						pS.emissionRate = 10.0f;
					}
				}
			}

			SetShaderLOD(399);

		}
	}

	void OnLightingSettingChanged(LightingPreset preset)
	{
		// Any lighting preset whose name contains "Sandstorm" enables the global SHIP_FOG_ON
		// keyword. Every other preset disables it.
		if(preset.name.Contains("Sandstorm"))
		{
			Shader.EnableKeyword ("SHIP_FOG_ON");
		}
		else
		{
			Shader.DisableKeyword ("SHIP_FOG_ON");
		}
	}

	/// <summary>
	/// Sets maximumLOD on the two ground shaders. Unity skips subshaders whose LOD exceeds it, so
	/// 399 rules out any declared at 400 or above. Shaders that cannot be found are skipped.
	/// </summary>
	void SetShaderLOD(int lodLevel)
	{
		string[] shaders = new string[]{
			"Custom/Ground",
			"Custom/Ground Alien"
		};
		
		
		foreach(string s in shaders)
		{
			var otherShader = Shader.Find(s);
			if(otherShader != null)
			{
				otherShader.maximumLOD = lodLevel;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		UpdateColourSpace();
		UpdateColourRange();
		if( Debug.isDebugBuild)
		{
			// Debug builds reapply the sky toggle every frame from m_replaceSkybox, so inspector
			// changes show at once.
			m_lastToggle = UpdateTestAtmostpheric(m_replaceSkybox);
		}

		// While the ship or its death sequence is missing, the flag stays set and the work is
		// retried next frame.
		if(m_checkForDeathState && Ship.Instance != null &&
		   Ship.Instance.DeathSequence != null)
		{
			ParticleSystem[] systems = Ship.Instance.DeathSequence.GetComponentsInChildren<ParticleSystem>();
			//remove dust and lighter on fire
			foreach(ParticleSystem s in systems)
			{
				if(s.name == "DustParticles")
				{
					s.gameObject.SetActive(false);
				}
				// Systems with "Fire" anywhere in the name drop to 10 particles per second. Only
				// the one named exactly "DustParticles" is switched off.
				if(s.name.IndexOf("Fire") >= 0)
				{
					s.emissionRate = 10.0f;
				}
			}
			
			m_checkForDeathState = false;
		}

	}
}
