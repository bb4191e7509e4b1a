// Stand-in for the run half of the game's Unity scene (the scene file is not in the repo): builds in code the objects
// the Game refers to for the run and the hangar, wired as the scene wired them, with scene values from
// Resources/Scene/Run/<Component>.json and blank placeholders for art. The console start and the tests both call it.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class RunScene
{
    /// <summary>
    /// Builds the run objects around the given interface (built beforehand, under an inactive root) and sets them
    /// active in scene order: the managers, the Game, the interface, then the level (cameras, pursuer, lighting, ship,
    /// relative origin, level generator). Returns the Game.
    /// </summary>
    public static Game Build(UIController ui, RetryScreen retryScreen)
    {
        List<GameObject> roots = new List<GameObject>();
        GameObject level = Root("Level", roots);

        Ship ship = BuildShip(level);
        Pursuer pursuer = BuildPursuer(level);
        RelativeOrigin origin = BuildRelativeOrigin(level, ship);
        RunCameraModeController cameras = BuildRunCameras(level, ship);
        WorldLighting lighting = Child(level, "WorldLighting").AddComponent<WorldLighting>();
        Child(lighting.gameObject, "sunLight").AddComponent<Light>();
        LevelGenerator levelGenerator = Values(Child(level, "LevelGenerator").AddComponent<LevelGenerator>());

        GameObject[] hangarCameras;
        HangarController hangar = BuildHangar(roots, out hangarCameras);
        GameObject graphics = Root("GraphicsManager", roots);
        graphics.AddComponent<GraphicsManager>();

        Game game = Root("Game", roots).AddComponent<Game>();
        Set(game, "m_ship", ship);
        Set(game, "m_level", level);
        Set(game, "m_runStatTracker", Root("RunStatTracker", roots).AddComponent<RunStatTracker>());
        Set(game, "m_levelGenerator", levelGenerator);
        Set(game, "m_pursuer", pursuer);
        Set(game, "m_relativeOrigin", origin);
        Set(game, "m_runCameraController", cameras);
        Set(game, "m_lightingSelector", Values(Root("LightingSelector", roots).AddComponent<LightingSelector>()));
        Set(game, "m_worldLighting", lighting);
        Set(game, "m_hangar", hangar);
        Set(game, "m_interfaceController", ui);
        Set(game, "m_graphicsManager", graphics.GetComponent<GraphicsManager>());
        Set(game, "m_proflareBatch", Root("ProFlareBatch", roots).AddComponent<ProFlareBatch>());
        Set(game, "m_markerManager", Values(Root("MarkerManager", roots).AddComponent<MarkerManager>()));
        Set(game, "m_ghostManager", Values(Root("GhostManager", roots).AddComponent<GhostManager>()));
        Set(game, "m_vrManager", Root("VRManager", roots).AddComponent<VRManager>());
        Set(game, "m_HangarCameras", hangarCameras);
        Set(game, "m_retryScreen", retryScreen);

        // The managers first (they start before the Game's Start sends them to the hangar), then the Game (it
        // gathers the run objects under the level), the interface (its run counters listen to the Game), the level.
        roots.Remove(level);
        roots.Remove(game.gameObject);
        roots.Add(game.gameObject);
        roots.Add(ui.transform.root.gameObject);
        roots.Add(level);
        foreach (GameObject root in roots)
        {
            root.SetActive(true);
        }
        return game;
    }

    static Ship BuildShip(GameObject level)
    {
        GameObject go = Child(level, "Player");
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.isKinematic = true;

        Ship ship = Values(go.AddComponent<Ship>());
        ShipInput input = go.AddComponent<ShipInput>();
        ShipBooster booster = Values(go.AddComponent<ShipBooster>());
        ShipTransmission transmission = Values(go.AddComponent<ShipTransmission>());
        ShipMovement movement = Values(go.AddComponent<ShipMovement>());
        ShipRotation rotation = go.AddComponent<ShipRotation>();
        FloaterOffsetFromLayerV2 floater = go.AddComponent<FloaterOffsetFromLayerV2>();
        ShipCollider collider = go.AddComponent<ShipCollider>();
        Values(go.AddComponent<ShipBarrelRoll>());
        go.AddComponent<ShipEngineSounds>();
        go.AddComponent<Ghost>().enabled = false;
        go.AddComponent<ShipPhysics>().enabled = false;

        GameObject model = Child(go, "Model");
        Material frame = new Material(Shader.Find("Custom/Ship Framework"));
        Set(ship, "m_body", go);
        Set(ship, "m_shipBodyTransform", go.transform);
        Set(ship, "m_modelTransform", model.transform);
        Set(ship, "m_input", input);
        Set(ship, "m_movement", movement);
        Set(ship, "m_rotation", rotation);
        Set(ship, "m_booster", booster);
        Set(ship, "m_transmission", transmission);
        Set(ship, "m_floater", floater);
        Set(ship, "m_collider", collider);
        Set(ship, "m_frameworkRenderer", Renderer(model, "Framework", frame));
        Set(ship, "m_panelsRenderer", Renderer(model, "Panels", new Material(Shader.Find("Custom/Ship Panels"))));
        Set(ship, "m_glassRenderer", Renderer(model, "Glass", new Material(Shader.Find("Custom/Ship Glass"))));
        Set(ship, "m_engineSounds", go.GetComponent<ShipEngineSounds>());

        GameObject collision = Child(go, "Collision");
        collision.layer = LayerMask.NameToLayer("Ship");
        collision.tag = "PlayerCollider";
        collision.AddComponent<BoxCollider>().size = new Vector3(6f, 3f, 12f);
        Child(go, "TomPhysicsCollector").SetActive(false);

        GameObject magnet = Child(go, "Magnet");
        magnet.layer = LayerMask.NameToLayer("Magnet");
        Set(ship, "m_magnet", magnet.AddComponent<Magnet>());

        Set(ship, "m_effects", BuildShipEffects(go, frame));

        GameObject bars = Child(go, "BoostBars");
        bars.AddComponent<Animator>();
        BoostBars boostBars = bars.AddComponent<BoostBars>();
        boostBars.leftBooster = Child(bars, "LeftBooster").AddComponent<PPUIImage>();
        boostBars.rightBooster = Child(bars, "RightBooster").AddComponent<PPUIImage>();
        boostBars.leftBoosterBlue = Child(bars, "LeftBoosterBlue").AddComponent<PPUIImage>();
        boostBars.rightBoosterBlue = Child(bars, "RightBoosterBlue").AddComponent<PPUIImage>();
        boostBars.boostscript = booster;
        Set(ship, "m_boostbars", boostBars);

        Child(go, "CameraAnchor").transform.localPosition = new Vector3(0f, 8f, -30f);
        return ship;
    }

    static ShipEffects BuildShipEffects(GameObject ship, Material frame)
    {
        GameObject go = Child(ship, "Effects");
        ShipEffects effects = go.AddComponent<ShipEffects>();
        effects.BoostCharges = new[] { ChargeEffect(go, "ChargeLeft", Ship.Direction.Left), ChargeEffect(go, "ChargeRight", Ship.Direction.Right) };

        GameObject slipstream = Child(go, "Slipstream");
        effects.Slipstream = slipstream.AddComponent<SlipstreamEffect>();
        Set(effects.Slipstream, "m_streams", new[] { Child(slipstream, "Stream").AddComponent<ParticleSystem>() });
        slipstream.SetActive(false);

        effects.LeftSparks = Particles(go, "LeftSpark", 3);
        effects.RightSparks = Particles(go, "RightSpark", 3);
        effects.CoinEffectAnimator = Child(go, "CoinEffect").AddComponent<Animator>();
        effects.BoostAnimator = Child(go, "Boost").AddComponent<Animator>();
        effects.leftTurbine = Child(go, "LeftTurbine");
        effects.rightTurbine = Child(go, "RightTurbine");
        effects.BatteryChargeEffect = Child(go, "BatteryCharge");
        effects.BatteryChargeEffect.SetActive(false);
        effects.Flare = Child(go, "Flare");

        GameObject sequence = Child(go, "BoostSequence");
        sequence.AddComponent<Animator>();
        ShipBoostSequence boostSequence = sequence.AddComponent<ShipBoostSequence>();
        boostSequence.shipFrameMat = frame;
        boostSequence.boostFlames = Particles(sequence, "BoostFlame", 2);
        boostSequence.boostSlip = Particles(sequence, "BoostSlip", 2);
        Set(effects, "m_boostSequence", boostSequence);
        return effects;
    }

    static BoostChargeEffect ChargeEffect(GameObject parent, string name, Ship.Direction direction)
    {
        GameObject go = Child(parent, name);
        BoostChargeEffect effect = go.AddComponent<BoostChargeEffect>();
        Set(effect, "m_direction", direction);
        Set(effect, "m_lineEffectOriginal", Child(go, "Bolt").AddComponent<LightningLineEffect>());
        Set(effect, "m_superChargeLineEffectOriginal", Child(go, "SuperBolt").AddComponent<LightningLineEffect>());
        return effect;
    }

    static Pursuer BuildPursuer(GameObject level)
    {
        GameObject go = Child(level, "Pursuer");
        Pursuer pursuer = Values(go.AddComponent<Pursuer>());
        Set(pursuer, "m_weapon", go.AddComponent<PursuerWeapon>());
        return pursuer;
    }

    static RelativeOrigin BuildRelativeOrigin(GameObject level, Ship ship)
    {
        GameObject go = Child(level, "RelativeOrigin");
        RelativeOrigin origin = go.AddComponent<RelativeOrigin>();
        origin.FollowTarget = go.AddComponent<FollowTarget>();

        GameObject sky = Child(go, "Sky");
        sky.AddComponent<MeshRenderer>();
        sky.AddComponent<VacuumShaders.Flow.FlowController>();
        Set(origin, "m_sky", sky);
        Child(go, "Sun");
        GameObject skyDome = Child(go, "Sky Dome");
        skyDome.AddComponent<TOD_Components>().Atmosphere = Child(skyDome, "Atmosphere");

        GameObject cannon = Child(go, "IonCannon");
        Animation animation = cannon.AddComponent<Animation>();
        animation.clip = Resources.Load<AnimationClip>("Animations/ion_cannon_anim");
        Set(origin, "m_cannon", cannon.AddComponent<IonCannon>());
        cannon.SetActive(false);
        return origin;
    }

    static RunCameraModeController BuildRunCameras(GameObject level, Ship ship)
    {
        GameObject rig = Child(level, "RunCameraRig");
        GameObject go = Child(rig, "RunCameraController");
        RunCameraModeController controller = go.AddComponent<RunCameraModeController>();
        Transform anchor = ship.transform.Find("CameraAnchor");

        GameObject desktop = Child(go, "DesktopRunCamera");
        DesktopRunCamera desktopCamera = Values(desktop.AddComponent<DesktopRunCamera>());
        Set(desktopCamera, "m_anchorPoint", anchor);
        RunCameraEffects effects = new RunCameraEffects();
        GameObject tilt = Child(desktop, "Tilt");
        effects.cameraTiltEffect = tilt.AddComponent<CameraTilt>();
        GameObject shake = Child(tilt, "Shake");
        effects.cameraShakeEffect = shake.AddComponent<CameraShake>();
        GameObject noise = Child(shake, "Noise");
        effects.cameraNoiseEffect = noise.AddComponent<CameraNoise>();
        GameObject view = Child(noise, "Camera");
        view.tag = "MainCamera";
        Camera camera = view.AddComponent<Camera>();
        effects.cameraFOVMotionEffect = view.AddComponent<CameraFOVMotion>();
        effects.cameraToneMappingEffect = view.AddComponent<FRTonemapping>();
        view.AddComponent<FRBloom>();
        view.AddComponent<FRPostEffectsOverlays>();
        view.AddComponent<CameraFlash>();
        view.AddComponent<CameraLargeObjects>();
        Set(desktopCamera, "m_camera", camera);

        VRRunCamera thirdPerson = VRCamera<VRRunCamera3rdPersonSquareClamp>(go, "VR3rdPersonCamera", ship, anchor);
        VRRunCamera firstPerson = VRCamera<VRRunCamera1stPerson>(go, "VR1stPersonCamera", ship, anchor);

        Set(controller, "m_cameraModesComponents", new RunCamera[] { desktopCamera, thirdPerson, firstPerson });
        Set(controller, "m_RunCameraEffects", effects);
        return controller;
    }

    static VRRunCamera VRCamera<T>(GameObject parent, string name, Ship ship, Transform anchor) where T : VRRunCamera
    {
        GameObject go = Child(parent, name);
        T vrCamera = go.AddComponent<T>();
        vrCamera.enabled = false;
        GameObject render = Child(go, "CameraRender");
        Camera camera = render.AddComponent<Camera>();
        camera.enabled = false;
        Set(vrCamera, "m_camera", camera);
        Set(vrCamera, "m_camTransform", go.transform);
        Set(vrCamera, "m_shipTransform", ship.transform);
        Set(vrCamera, "m_VRCamAnchor", anchor);
        Set(vrCamera, "m_CamRenderTransform", render.transform);
        return vrCamera;
    }

    static HangarController BuildHangar(List<GameObject> roots, out GameObject[] cameras)
    {
        GameObject go = Root("Hangar", roots);
        Animator animator = go.AddComponent<Animator>();
        animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/Hangar");
        HangarController hangar = go.AddComponent<HangarController>();
        GameObject desktop = Child(go, "HangarCamera");
        GameObject vr = Child(go, "HangarCameraVR");
        vr.SetActive(false);
        Set(hangar, "m_animator", animator);
        Set(hangar, "m_camera", desktop.AddComponent<Camera>());
        Set(hangar, "m_noiseObject", Child(go, "Noise"));
        Set(hangar, "m_environment", Child(go, "Environment"));
        vr.AddComponent<Camera>();
        cameras = new[] { desktop, vr };
        return hangar;
    }

    static GameObject Root(string name, List<GameObject> roots)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        roots.Add(go);
        return go;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static MeshRenderer Renderer(GameObject parent, string name, Material material)
    {
        MeshRenderer renderer = Child(parent, name).AddComponent<MeshRenderer>();
        renderer.sharedMaterial = material;
        return renderer;
    }

    static ParticleSystem[] Particles(GameObject parent, string name, int count)
    {
        ParticleSystem[] systems = new ParticleSystem[count];
        for (int i = 0; i < count; ++i)
        {
            systems[i] = Child(parent, name + i).AddComponent<ParticleSystem>();
        }
        return systems;
    }

    // The component's scene values, if there are any.
    static T Values<T>(T component) where T : Component
    {
        TextAsset values = Resources.Load<TextAsset>("Scene/Run/" + typeof(T).Name);
        if (values != null)
        {
            JsonUtility.FromJsonOverwrite(values.text, component);
        }
        return component;
    }

    // A serialised field the scene would have filled in the inspector.
    static void Set(object target, string field, object value)
    {
        for (System.Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                f.SetValue(target, value);
                return;
            }
        }
        throw new System.MissingFieldException(target.GetType().Name, field);
    }
}
