/*
 * Recomputes the attached camera's frustum planes every frame from its projection matrix times its
 * world-to-camera matrix, and exposes them through FrustumPlanes.
 */
using UnityEngine;

public class CameraFrustumPlanes : MonoBehaviour
{
    public Plane[] FrustumPlanes { get { return m_frustumPlanes; } }
    private Plane[] m_frustumPlanes = null;
    private Matrix4x4 m_worldToProjection;
    private void Start()
    {
        
    }

    private void Update()
    {
        var cameraComponent = GetComponent<Camera>();

        // With no Camera on this object, FrustumPlanes keeps its last value, which stays null if
        // no planes were ever computed.
        if(cameraComponent == null)
        {
            return;
        }
        m_worldToProjection = cameraComponent.projectionMatrix * cameraComponent.worldToCameraMatrix;
    
        m_frustumPlanes = GeometryUtility.CalculateFrustumPlanes(m_worldToProjection);
    }
}
