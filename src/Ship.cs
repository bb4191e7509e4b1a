/*
 * Acts as the single scene-wide hub that holds references to the ship's components and switches
 * them between the hangar, pre-run, run and crash states. Awake keeps the first instance and
 * destroys any later duplicate. Based on m_useTomPhysics, it then keeps either ShipPhysics alone
 * or the set of movement, rotation, floater, rigidbody and collider components, and destroys the
 * other. The read-only motion properties read from ShipPhysics while it exists and is enabled,
 * otherwise from ShipMovement. SetCrashState spawns debris and may start a delayed death-sequence
 * coroutine, which SetHangarState and SetPreRunState cancel through StopAllCoroutines.
 */
using UnityEngine;
using System.Collections;
using MelriLor.Core;

/// <summary>
/// Master component class for the ship, described as a custom game entity. Holds all the other ship components and their settings.
/// </summary>
public class Ship : MonoBehaviour
{
    [SerializeField] private GameObject m_body;
    [SerializeField] private Transform m_shipBodyTransform;
    [SerializeField] private Transform m_modelTransform;

    [SerializeField] private ShipInput m_input;
    [SerializeField] private ShipMovement m_movement;
    [SerializeField] private ShipRotation m_rotation;
    [SerializeField] private ShipBooster m_booster;
    [SerializeField] private ShipTransmission m_transmission;
    [SerializeField] private FloaterOffsetFromLayerV2 m_floater;
    [SerializeField] private Magnet m_magnet;
    [SerializeField] private ShipCollider m_collider;

    [SerializeField] private ShipEffects m_effects;

    [SerializeField] private MeshRenderer m_frameworkRenderer;
    [SerializeField] private MeshRenderer m_panelsRenderer;
    [SerializeField] private MeshRenderer m_glassRenderer;
    [SerializeField] private MeshRenderer[] m_miscFrameRenderers;

    [SerializeField] private GameObject m_debrisPrefab;
    [SerializeField] private GameObject m_deathSequencePrefab;

    [SerializeField] private BoostBars m_boostbars;
    [SerializeField] private ShipEngineSounds m_engineSounds;

    /// <summary>
    /// Set in the Inspector; Awake uses it to decide which of the two component sets survives, and
    /// every state method branches on it again.
    /// </summary>
    [SerializeField] private bool m_useTomPhysics;
    /// <summary>
    /// Non-null only when the flag is set; otherwise Awake destroys the component and clears this
    /// field.
    /// </summary>
    private ShipPhysics m_physics;

    private Rigidbody m_rigidbody;
    /// <summary>
    /// Holds the spawned debris instance so that later state changes, or a second crash, can
    /// destroy it.
    /// </summary>
    private GameObject m_debris;
    private GameObject m_deathSequence;

    private const float m_maxDeathSequenceHeight = 100f;
    private const float m_deathSequenceTransitionDelay = 1f;

    private const string CrashSFX = "SFX/Impact/Boom";
    private const string DebrisSFX = "SFX/Impact/ShipDebris";

    private static Ship m_instance;

    public static Ship Instance
    {
        get { return m_instance; }
        private set { m_instance = value; }
    }

    public enum Direction
    {
        Left = 0,
        Right = 1,
        Forward = 2,
        Up = 3,
        Back = 4
    }

    public GameObject Body
    {
        get { return m_body; }
    }

    public Transform BodyTransform
    {
        get { return m_shipBodyTransform; }
    }

    public Transform ModelTransform
    {
        get { return m_modelTransform; }
    }

    public ShipInput Input
    {
        get { return m_input; }
    }

    public ShipMovement Movement
    {
        get { return m_movement; }
    }

    public ShipRotation Rotation
    {
        get { return m_rotation; }
    }

    public ShipBooster Booster
    {
        get { return m_booster; }
    }

    public ShipPhysics Physics
    {
        get { return m_physics; }
    }

    public ShipTransmission Transmission
    {
        get { return m_transmission; }
    }

    public FloaterOffsetFromLayerV2 Floater
    {
        get { return m_floater; }
    }

    public Magnet Magnet
    {
        get { return m_magnet; }
    }

    public ShipCollider Collider
    {
        get { return m_collider; }
    }

    public MeshRenderer FrameworkRenderer
    {
        get { return m_frameworkRenderer; }
    }

    public MeshRenderer PanelsRenderer
    {
        get { return m_panelsRenderer; }
    }

    public MeshRenderer GlassRenderer
    {
        get { return m_glassRenderer; }
    }

    public MeshRenderer[] MiscFrameRenderers
    {
        get { return m_miscFrameRenderers; }
    }

    public Rigidbody Rigidbody
    {
        get { return m_rigidbody; }
        set { m_rigidbody = value; }
    }

    public ShipEffects Effects
    {
        get { return m_effects; }
        set { m_effects = value; }
    }

    public BoostBars BoostBars
    {
        get { return m_boostbars; }
        set { m_boostbars = value; }
    }

    public ShipEngineSounds EngineSounds
    {
        get { return m_engineSounds; }
        set { m_engineSounds = value; }
    }

    public GameObject DeathSequence
    {
        get { return m_deathSequence; }
    }

    public bool IsDead
    {
        get;
        set;
    }

    public Vector3 Velocity
    {
        get
        {
            // With the flag set, Awake nulls m_movement, so while ShipPhysics is disabled (hangar
            // or crash state) this returns Vector3.zero. Without the flag m_physics is null and
            // ShipMovement supplies the value.
            if(m_physics != null && m_physics.enabled)
            {
                return m_physics.Velocity;
            }else if(m_movement != null)
            {
                return m_movement.Velocity;
            }
            return Vector3.zero;
        }
    }

    public float VelocityXRatio
    {
        get
        {
            if (m_physics != null && m_physics.enabled)
            {
                return m_physics.VelocityXRatio;
            }
            else if (m_movement != null)
            {
                return m_movement.VelocityRatioX;
            }

            return 0;
        }
    }

    public float MaxVelocityX
    {
        get
        {
            if (m_physics != null && m_physics.enabled)
            {
                return m_physics.MaxVelocityX;
            }
            else if (m_movement != null)
            {
                return m_movement.MaxVelocity.x;
            }

            // When neither source is present this returns 1, unlike the 0 fallbacks of the
            // neighbouring properties.
            return 1;
        }
    }

    public float MaxVelocityZ
    {
        // Does not depend on the physics mode; it always reads the transmission's top gear limit.
        get { return m_transmission.MaxGear.MaxVelocityZ; }
    }

    public float SteeringAxis
    {
        get
        {
            if (m_physics != null && m_physics.enabled)
            {
                return m_physics.InputXAxis;
            }
            else if (m_movement != null)
            {
                return m_movement.SteeringAxis;
            }

            return 0;
        }
    }

    public bool IsOnGround
    {
        get
        {
            if (m_physics != null && m_physics.enabled)
            {
                return m_physics.IsOnGround();
            }
            else if (m_movement != null)
            {
                return m_movement.IsGrounded;
            }

            return false;
        }
    }

    private void Awake()
    {
        // A second Ship destroys its whole GameObject and returns before touching Instance, so the
        // first ship stays the singleton.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        // The Rigidbody is looked up on Body, while ShipPhysics is looked up on this object.
        m_rigidbody = Body.GetComponent<Rigidbody>();
        m_physics = GetComponent<ShipPhysics>();

        // Destroy only takes effect at the end of the frame, so each stripped field is also set to
        // null at once. The state methods and properties rely on those nulls to choose their
        // branch.
        if (m_useTomPhysics)
        {
            Debug.Log("Stripping for TomPhysics");
            if (GetComponent<ShipBarrelRoll>() != null)
            {
                Destroy(GetComponent<ShipBarrelRoll>());
            }

            if (m_physics)
            {
                m_physics.enabled = true;
            }
            if (m_rotation)
            {
                Destroy(m_rotation);
                m_rotation = null;
            }
            if (m_floater)
            {
                Destroy(m_floater);
                m_floater = null;
            }
            // The child swap depends on a rigidbody having been found: the child named
            // TomPhysicsCollector is activated and the child named Collision is destroyed. With no
            // rigidbody, both children are left as they were.
            if (m_rigidbody)
            {
                Destroy(m_rigidbody);
                m_rigidbody = null;
                Transform tpCollector = transform.FindChild("TomPhysicsCollector");
                if (tpCollector)
                {
                    tpCollector.gameObject.SetActive(true);
                }
                Transform collision = transform.FindChild("Collision");
                if (collision)
                {
                    Destroy(collision.gameObject);
                }
            }
            if (m_movement)
            {
                Destroy(m_movement);
                m_movement = null;
            }
            if (m_collider)
            {
                Destroy(m_collider);
                m_collider = null;
            }
        }
        else
        {
            // Without the flag, ShipPhysics is removed, so Physics returns null and the motion
            // properties fall through to ShipMovement.
            Destroy(m_physics);
            m_physics = null;
        }
    }

    /// <summary>
    /// Resets all the components to default settings. called on hanger state.
    /// </summary>
    public void SetHangarState()
    {
        StopAllCoroutines();  // a crash's pending death sequence
        transform.position = Vector3.zero;
        Input.enabled = false;
        // Each branch only touches components that survived Awake under the same flag; the fields
        // the other branch uses are null in this mode.
        if (m_useTomPhysics)
        {
            Physics.enabled = false;
        }
        else
        {
            Movement.enabled = false;
            Rotation.enabled = false;
            Floater.enabled = false;
            Collider.enabled = false;
            Rigidbody.useGravity = false;
            // Kinematic with gravity off keeps the rigidbody from falling or being pushed while
            // the ship is parked at the origin.
            Rigidbody.isKinematic = true;
        }
        Booster.enabled = false;
        Booster.Reset();
        Transmission.enabled = false;

        ModelTransform.gameObject.SetActive(true);
        ModelTransform.rotation = Quaternion.identity;
        
        if (m_debris != null)
        {
            Destroy(m_debris);
        }

        if (m_deathSequence != null)
        {
            Destroy(m_deathSequence);
        }

        if (m_useTomPhysics)
        {
            Physics.Reset();
        }
        else
        {
            Movement.Reset();
        }
        IsDead = false;
        // Stops the managed debris sound that SetCrashState started.
        Singleton<AudioManager>.Instance.StopManagedSFX(DebrisSFX,false);
    }

    /// <summary>
    /// Sets up the custom components for pre run state.
    /// </summary>
    public void SetPreRunState()
    {
        StopAllCoroutines();  // a crash's pending death sequence
        Game.Instance.RunCameraController.gameObject.SetActive(true);
        // In flag mode there is no ShipMovement to reset; ShipPhysics is reset later by
        // SetRunState.
        if (!m_useTomPhysics)
        {
            Movement.Reset();
        }
        IsDead = false;
    }

    /// <summary>
    /// Sets up the custom components for run state.
    /// </summary>
    public void SetRunState()
    {
        // Input is enabled first and then disabled again in ghost review mode, where the Ghost
        // component drives the ship from the review replay.
        Input.enabled = true;
        // In review mode neither physics set is enabled, the booster and transmission keep their
        // current state, and no reset runs, so the replay alone moves the ship.
        if (Game.Instance.GhostManager.DebugGhostReviewMode)
        {
            Ghost g = GetComponent<Ghost>();
            g.enabled = true;
            g.SetReplay(Game.Instance.GhostManager.DebugGhostReviewReplay, 0f, true);
            GetComponent<ShipBarrelRoll>().enabled = false;
            Input.enabled = false;
        }
        else if (m_useTomPhysics)
        {
            Physics.enabled = true;
        }
        else
        {
            Movement.enabled = true;
            Rotation.enabled = true;
            Floater.enabled = true;
            Collider.enabled = true;
            Rigidbody.useGravity = true;
            Rigidbody.isKinematic = false;
        }
        if (!Game.Instance.GhostManager.DebugGhostReviewMode)
        {
            Booster.enabled = true;
            Transmission.enabled = true;
        }
        // Performs the same model and leftover cleanup as SetHangarState, so a run can start
        // straight after a crash.
        ModelTransform.gameObject.SetActive(true);
        ModelTransform.rotation = Quaternion.identity;

        if (m_debris != null)
        {
            Destroy(m_debris);
        }
        if (m_deathSequence != null)
        {
            Destroy(m_deathSequence);
        }
        if (!Game.Instance.GhostManager.DebugGhostReviewMode)
        {
            if (m_useTomPhysics)
            {
                Physics.Reset();
            }
            else
            {
                Movement.Reset();
            }
        }
        Singleton<AudioManager>.Instance.StopManagedSFX(DebrisSFX,false);
    }

    /// <summary>
    /// Sets up the custom components for the crash state
    /// </summary>
    public void SetCrashState()
    {
        // Mirrors SetHangarState, except the rigidbody's velocity is zeroed before it turns
        // kinematic so no leftover motion carries over.
        if (m_useTomPhysics)
        {
            Physics.enabled = false;
        }
        else
        {
            Movement.enabled = false;
            Rotation.enabled = false;
            Floater.enabled = false;
            Collider.enabled = false;
            Rigidbody.velocity = Vector3.zero;
            Rigidbody.useGravity = false;
            Rigidbody.isKinematic = true;
        }
        Booster.enabled = false;
        Booster.Reset();
        Transmission.enabled = false;
        // Hides the ship model; the debris prefab spawned below stands in for it.
        ModelTransform.gameObject.SetActive(false);
        if (!m_useTomPhysics)
        {
            // Only ShipMovement has a forward speed to clear here; ShipPhysics is handled by its
            // Reset in the next state.
            Movement.SetForwardVelocity(0f);
        }
        // Engine sounds are read from this object through GetComponent, not from the
        // m_engineSounds field.
        GetComponent<ShipEngineSounds>().EngineWhine.Volume = 0f;
        GetComponent<ShipEngineSounds>().EngineBass.Volume = 0f;

        Singleton<AudioManager>.Instance.StopManagedSFX(Singleton<FRAudioLibrary>.Instance.ShipScrapeSFX, true);  // as ShipCollider does for its own crash
        Singleton<AudioManager>.Instance.PlaySFX(CrashSFX);
        // Played as a managed sound so SetHangarState and SetRunState can stop it later.
        Singleton<AudioManager>.Instance.PlayManagedSFX(DebrisSFX, false);
        Singleton<PowerUpManager>.Instance.RemoveAnyPowerUps();

        if (m_debris != null)
        {
            Destroy(m_debris);
        }
        // Any earlier debris is destroyed first, so only one instance exists; the new one takes
        // the body's position and the model's rotation.
        m_debris = GameObject.Instantiate(m_debrisPrefab, BodyTransform.position, ModelTransform.rotation);

        Vector3 deathSequencePosition = Vector3.zero;
        // The death sequence appears only when ground is found within range; otherwise only the
        // debris is shown.
        if (ShouldShowDeathSequence(out deathSequencePosition))
        {
            StartCoroutine(ShowDeathSequence(deathSequencePosition));
        }
        
        IsDead = true;
    }

    /// <summary>
    /// Casts a ray straight down from the body position, shifted by the prefab's central collision
    /// object position, up to m_maxDeathSequenceHeight units. It tests against the Obstacle layer
    /// plus layer 0 (mask bit 1, Unity's Default layer). Without a hit it returns false and the out
    /// value stays at the body position.
    /// </summary>
    private bool ShouldShowDeathSequence(out Vector3 spawn_position)
    {
        Vector3 collision_offset = m_deathSequencePrefab.GetComponent<ShipDeathSequence>().CentralCollisionObject.transform.position;
        Vector3 ray_start = BodyTransform.position + collision_offset;
        spawn_position = BodyTransform.position;
        RaycastHit hit;
        int layerMask = LayerMask.GetMask(new string[] { "Obstacle" }) | 1;
        bool close_to_ground = UnityEngine.Physics.Raycast(ray_start, Vector3.down, out hit, m_maxDeathSequenceHeight, layerMask);

        // The spawn point is shifted back by the offset and then raised by 1 plus the offset's y,
        // so the spawn y always ends at hit y + 1. Example: body (0,50,0) with offset (0,2,5)
        // casts from (0,52,5) and hits (0,0,5); the spawn (0,-2,0) becomes (0,1,0).
        if (close_to_ground)
        {
            spawn_position = hit.point - collision_offset;
            spawn_position.y += 1f + collision_offset.y;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Waits m_deathSequenceTransitionDelay seconds of scaled time. If SetHangarState or
    /// SetPreRunState calls StopAllCoroutines during the wait, nothing is spawned. Once spawned,
    /// the sequence chooses its camera and the run camera is switched off.
    /// </summary>
    private IEnumerator ShowDeathSequence(Vector3 position)
    {
        yield return new WaitForSeconds(m_deathSequenceTransitionDelay);

        m_deathSequence = GameObject.Instantiate(m_deathSequencePrefab, position, Quaternion.identity);
        m_deathSequence.GetComponent<ShipDeathSequence>().ChooseCamera();
        Game.Instance.RunCamera.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the direction opposite the one requested.
    /// </summary>
    /// <param name="direction">Input direction.</param>
    /// <returns>Opposite direction.</returns>
    public static Ship.Direction InvertDirection(Ship.Direction direction)
    {
        // Only Left and Right have an opposite; Forward, Up and Back log a warning and are
        // returned unchanged.
        switch (direction)
        {
            case Ship.Direction.Left:
                return Ship.Direction.Right;
            case Ship.Direction.Right:
                return Ship.Direction.Left;
            default:
                break;
        }

        Debug.LogWarning("There is no inverse direction for: " + direction);

        return direction;
    }

    /// <summary>
    /// Converts a direction given in vector form into a human readable enumerated direction.
    /// </summary>
    /// <param name="direction">3D input direction.</param>
    /// <returns>Human readable enumerated direction.</returns>
    public static Ship.Direction DirectionToEnum(Vector3 direction)
    {
        // Only the sign of x matters, and zero counts as Right, so the result is always Left or
        // Right; for example, (0,0,1) gives Right.
        if (direction.x < 0f)
        {
            return Ship.Direction.Left;
        }
        else
        {
            return Ship.Direction.Right;
        }
    }
}
