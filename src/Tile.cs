using UnityEngine;

/// <summary>
/// One tile placed in the level: the scene data it was made from, its instance, and the row it starts on
/// (rows count along the run from its first tile, one row per tile length unit).
/// </summary>
public class Tile
{
    public int m_Y;

    private readonly SceneMetaData m_data;
    private readonly GameObject m_root;
    private readonly float m_startZ;
    private readonly float m_length;

    public Tile(SceneMetaData data, GameObject root, int row, float startZ, float length)
    {
        m_data = data;
        m_root = root;
        m_Y = row;
        m_startZ = startZ;
        m_length = length;
    }

    public Object GetRoot()
    {
        return m_root;
    }

    public SceneMetaData GetTileData()
    {
        return m_data;
    }

    // Start and end along z, in the local space of the set the tile belongs to.
    public float StartZ
    {
        get { return m_startZ; }
    }

    public float EndZ
    {
        get { return m_startZ + m_length; }
    }
}
