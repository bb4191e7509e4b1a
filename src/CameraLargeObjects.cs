/*
 * Keeps large scenery objects on the layer named "Sky" until the main camera comes within range of
 * them, then puts each one back on its own default layer. When a tile set is about to activate,
 * every LargeObject under its root is recorded with its mesh bounds and original layer and moved
 * to that layer. Each Update measures how far each recorded object reaches along z from the camera
 * and restores the ones that now fit inside the far clip plane. Bounds are captured once at
 * activation and are not refreshed if an object moves.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraLargeObjects : MonoBehaviour
{
    struct GameObjectBounds
    {
        public GameObject obj;
        public Bounds bounds;
        public LayerMask originalLayer;
    }

    private LayerMask m_farLayer;
    /// <summary>
    /// Objects still parked on the far layer; entries leave only through Update once they come into
    /// range.
    /// </summary>
    private List<GameObjectBounds> m_taggedGameObjects = new List<GameObjectBounds>(20);
    /// <summary>
    /// Scratch list that collects entries found in range, so they can be removed after the scan
    /// rather than during it.
    /// </summary>
    private List<GameObjectBounds> m_toRemove = new List<GameObjectBounds>(20);


    void Awake()
    {
        // NameToLayer returns a layer index, not a bit mask, so the later cast to int gives the
        // value that GameObject.layer expects.
        m_farLayer = LayerMask.NameToLayer("Sky");
    }

    void OnDrawGizmos()
    {
    }

    private void Update()
    {
        if (m_taggedGameObjects == null)
        {
            return;
        }

        m_toRemove.Clear();

        Camera mainCamera = Camera.main;
        float cameraZPos = mainCamera.transform.position.z;
        float farClipPlane = mainCamera.farClipPlane;

        for (int i = 0; i < m_taggedGameObjects.Count; i++)
        {
            GameObjectBounds gb = m_taggedGameObjects[i];
            // Depth from camera to bounds centre, e.g. camera z 100 and centre z 900 give 800.
            float objZPos = cameraZPos - gb.bounds.center.z;
            // Adding the full bounds depth is a conservative test: with depth 800, size 200 and
            // far plane 1000, 800 + 200 = 1000 passes; at depth 900 it would fail and the object
            // stays on the far layer.
            if (Mathf.Abs(objZPos) + gb.bounds.size.z <= farClipPlane)
            {
                m_toRemove.Add(gb);
            }
        }

        for (int i = 0; i < m_toRemove.Count; i++)
        {
            GameObjectBounds gb = m_toRemove[i];
            // The object may have been destroyed since it was recorded, so only the list entry is
            // dropped in that case.
            if (gb.obj != null)
            {
                gb.obj.layer = (int)gb.originalLayer;
            }
            // Remove on a struct compares field values and drops the first matching entry.
            m_taggedGameObjects.Remove(gb);
        }

        m_toRemove.Clear();
    }

    void OnActivatePending(TileSet set)
    {
        if (set.Root == null)
        {
            return;
        }

        // A new tile set replaces the previous set of tracked objects without restoring their
        // layers.
        m_taggedGameObjects.Clear();
        LargeObject[] objs = set.Root.GetComponentsInChildren<LargeObject>();
        foreach (LargeObject obj in objs)
        {
            GameObjectBounds gb;
            gb.obj = obj.gameObject;
            gb.originalLayer = obj.m_defaultLayer;
            MeshRenderer mr = obj.gameObject.GetComponent<MeshRenderer>();
            gb.bounds = mr.bounds;
            gb.obj.layer = (int)m_farLayer;
            m_taggedGameObjects.Add(gb);
        }
    }

	void Start ()
    {
        GameEventManager.Instance.ActivatePending += OnActivatePending;
	}

    void OnDestroy()
    {
        GameEventManager.Instance.ActivatePending -= OnActivatePending;
    }
}
