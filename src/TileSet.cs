using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tiles of one section of the level under one root object: built ahead while pending, activated when the ship
/// reaches it.
/// </summary>
public class TileSet
{
    private readonly List<Tile> m_tiles = new List<Tile>();

    public TileSet()
    {
    }

    public TileSet(GameObject root, SetMetaData setData, int section)
    {
        Root = root;
        SetData = setData;
        Section = section;
    }

    public GameObject Root { get; private set; }
    public SetMetaData SetData { get; private set; }
    public int Section { get; private set; }

    public List<Tile> Tiles
    {
        get { return m_tiles; }
    }

    // Length along z of all the tiles.
    public float Length
    {
        get { return m_tiles.Count > 0 ? m_tiles[m_tiles.Count - 1].EndZ : 0f; }
    }

    /// <summary>
    /// The tile the ship is over (the nearest one when it is before or past the set); offset is the ship's position
    /// from that tile's root. Null only for a set without tiles.
    /// </summary>
    public Tile GetCurrentTile(out Vector3 offset)
    {
        offset = Vector3.zero;
        if (m_tiles.Count == 0 || Root == null || Ship.Instance == null)
        {
            return null;
        }

        Vector3 shipPosition = Ship.Instance.BodyTransform.position;
        float z = Root.transform.InverseTransformPoint(shipPosition).z;

        Tile current = m_tiles[m_tiles.Count - 1];
        foreach (Tile tile in m_tiles)
        {
            if (z < tile.EndZ)
            {
                current = tile;
                break;
            }
        }

        GameObject tileRoot = current.GetRoot() as GameObject;
        if (tileRoot != null)
        {
            offset = shipPosition - tileRoot.transform.position;
        }
        return current;
    }

    public void Destroy()
    {
        if (Root != null)
        {
            Object.Destroy(Root);
        }
        m_tiles.Clear();
    }
}
