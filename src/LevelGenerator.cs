using System.Collections.Generic;
using UnityEngine;
using MelriLor.Core;

/// <summary>
/// Builds the level a section at a time from the level data (SceneManager's tiles, the sets and their subsets, the
/// schema's section lengths), seeded by the map seed so every player of a seed meets the same sections. The section
/// the ship is in is active and the next one is built ahead; when the ship passes the end of its section, the next
/// one becomes active, the origin moves back to its start and the one after is built.
/// </summary>
public class LevelGenerator : MonoBehaviour
{
    [SerializeField]
    private LevelSchema m_schema;

    [SerializeField]
    private List<SetMetaData> m_sets = new List<SetMetaData>();

    [SerializeField]
    [Tooltip("Length along z of one tile row.")]
    private float m_tileLength = 2000f;

    [SerializeField]
    [Tooltip("A power-up is placed on the first tile with power-up spawners after this many tiles.")]
    private int m_tilesPerPowerUp = 3;

    [SerializeField]
    [Tooltip("How many used subsets RepeatControl looks back over.")]
    private int m_subsetHistory = 8;

    // The section the ship is in.
    public TileSet m_tiles = new TileSet();

    private TileSet m_pending = new TileSet();
    private readonly GameHash m_hash = new GameHash();
    private readonly List<SubsetMetaData> m_previousSubsets = new List<SubsetMetaData>();
    private readonly List<SetMetaData> m_previousSets = new List<SetMetaData>();
    private int m_row;
    private int m_tilesSincePowerUp;

    public int SectionsToSkip { get; set; }

    public int TilesPerPowerUp
    {
        get { return m_tilesPerPowerUp; }
        set { m_tilesPerPowerUp = value; }
    }

    public int CurrentSection { get; private set; }

    public bool HasLoadedFirstSection
    {
        get { return m_tiles.Root != null && !Singleton<LevelLoadController>.Instance.LoadingRequired; }
    }

    public SetMetaData ActiveSetMetaData
    {
        get { return m_tiles.SetData; }
    }

    public SetMetaData NextSetMetaData
    {
        get { return m_pending.SetData; }
    }

    public GameRandom LevelRandom
    {
        get { return m_hash.GetRandom(); }
    }

    public void Reset()
    {
        m_tiles.Destroy();
        m_pending.Destroy();
        m_tiles = new TileSet();
        m_pending = new TileSet();
        m_previousSubsets.Clear();
        m_previousSets.Clear();
        m_row = 0;
        m_tilesSincePowerUp = 0;
        transform.position = Vector3.zero;
    }

    /// <summary>
    /// Builds the first section (after the ones skipped) at the origin, and the next one after it. A fresh run tells
    /// the markers of every section entered, skipped ones included; a retry's markers already know theirs.
    /// </summary>
    public void BuildLevel()
    {
        m_hash.SetSeed(Singleton<MapSeedManager>.Instance.Seed);
        bool isRetry = Game.Instance.RunStatTracker.IsRetry;

        CurrentSection = SectionsToSkip + 1;
        for (int section = 1; section < CurrentSection && !isRetry; ++section)
        {
            RaiseEnteredSection(m_schema.GetLengthForIndex(section) * m_tileLength);
        }

        m_tiles = BuildSection(CurrentSection, transform.position);
        Activate(m_tiles);
        m_pending = BuildSection(CurrentSection + 1, m_tiles.Root.transform.position + Vector3.forward * m_tiles.Length);

        Log.Debug(string.Format("LevelGenerator: section {0} ({1}, {2} tiles) built", CurrentSection, m_tiles.SetData.Name, m_tiles.Tiles.Count));

        if (!isRetry)
        {
            RaiseEnteredSection(m_tiles.Length);
        }
    }

    private void Update()
    {
        if (m_tiles.Root == null || Ship.Instance == null)
        {
            return;
        }

        float shipZ = m_tiles.Root.transform.InverseTransformPoint(Ship.Instance.BodyTransform.position).z;
        if (shipZ >= m_tiles.Length)
        {
            EnterNextSection();
        }
    }

    private void EnterNextSection()
    {
        GameEventManager.Instance.EndSection.Invoke();

        Vector3 offset = Vector3.forward * m_tiles.Length;
        m_tiles.Destroy();
        m_tiles = m_pending;
        Activate(m_tiles);
        MoveOrigin(offset);

        ++CurrentSection;
        Log.Debug(string.Format("LevelGenerator: entered section {0} ({1})", CurrentSection, m_tiles.SetData.Name));
        if (GameEventManager.Instance.SectionReached != null)
        {
            GameEventManager.Instance.SectionReached(CurrentSection);
        }
        RaiseEnteredSection(m_tiles.Length);

        m_pending = BuildSection(CurrentSection + 1, m_tiles.Root.transform.position + Vector3.forward * m_tiles.Length);
    }

    private void Activate(TileSet set)
    {
        set.Root.SetActive(true);
        if (GameEventManager.Instance.ActivatePending != null)
        {
            GameEventManager.Instance.ActivatePending(set);
        }
    }

    // Everything in the level moves back by the offset, so the ship stays near the origin.
    private void MoveOrigin(Vector3 offset)
    {
        foreach (Transform child in Game.Instance.Level.transform)
        {
            child.position -= offset;
        }

        if (GameEventManager.Instance.LevelOriginMoved != null)
        {
            GameEventManager.Instance.LevelOriginMoved(offset);
        }
    }

    private void RaiseEnteredSection(float length)
    {
        if (GameEventManager.Instance.EnteredSection != null)
        {
            GameEventManager.Instance.EnteredSection(length);
        }
    }

    // The tiles of a section under an inactive root at the given position.
    private TileSet BuildSection(int section, Vector3 position)
    {
        m_hash.SetSection(section);
        SetMetaData set = ChooseSet(section);

        GameObject root = new GameObject("Section " + section);
        root.SetActive(false);
        root.transform.SetParent(transform, false);
        root.transform.position = position;

        TileSet tileSet = new TileSet(root, set, section);
        float z = 0f;
        foreach (SceneMetaData data in LayOutSection(set, SectionRows(section, set), section == 1))
        {
            GameObject tile = CreateTile(data, root.transform, z, set);
            float length = Mathf.Max(data.Length, 1) * m_tileLength;
            tileSet.Tiles.Add(new Tile(data, tile, m_row, z, length));
            z += length;
            m_row += Mathf.Max(data.Length, 1);

            if (GameEventManager.Instance.LevelTileLoaded != null)
            {
                GameEventManager.Instance.LevelTileLoaded(tile);
            }
        }
        return tileSet;
    }

    // An enabled set whose appearance range holds the section, by frequency, not one of the last few sections' sets
    // while another will do.
    private SetMetaData ChooseSet(int section)
    {
        List<SetMetaData> candidates = m_sets.FindAll(set => set.Enabled && section >= set.AppearanceStart && (set.AppearanceEnd <= 0 || section <= set.AppearanceEnd));
        if (candidates.Count == 0)
        {
            candidates = m_sets.FindAll(set => set.Enabled);
        }

        List<SetMetaData> fresh = candidates.FindAll(set => !m_previousSets.Contains(set));
        if (fresh.Count > 0)
        {
            candidates = fresh;
        }

        float total = 0f;
        foreach (SetMetaData set in candidates)
        {
            total += set.Frequency;
        }

        float pick = LevelRandom.Range(0f, total);
        SetMetaData chosen = candidates[candidates.Count - 1];
        foreach (SetMetaData set in candidates)
        {
            pick -= set.Frequency;
            if (pick <= 0f)
            {
                chosen = set;
                break;
            }
        }

        m_previousSets.Add(chosen);
        while (m_previousSets.Count > m_schema.m_sectionRepeatControl)
        {
            m_previousSets.RemoveAt(0);
        }
        return chosen;
    }

    private int SectionRows(int section, SetMetaData set)
    {
        int rows = m_schema.GetLengthForIndex(section);
        if (set.SectionLengthModifier > 0f)
        {
            rows = Mathf.Max(1, Mathf.RoundToInt(rows * set.SectionLengthModifier));
        }
        return rows;
    }

    // The run's start tile (section 1 only), runs of tiles from the set's subsets, and the end tile.
    private List<SceneMetaData> LayOutSection(SetMetaData set, int rows, bool startOfRun)
    {
        SceneManager scenes = SceneManager.Instance;
        SceneMetaData empty = m_schema.m_emptyTile != null ? m_schema.m_emptyTile : scenes.EmptyTile;
        SceneMetaData start = scenes.StartTile != null ? scenes.StartTile : set.StartTile;
        SceneMetaData end = scenes.EndTile != null ? scenes.EndTile : set.EndTile;

        List<SceneMetaData> tiles = new List<SceneMetaData>();
        int remaining = rows;
        if (startOfRun && start != null)
        {
            tiles.Add(start);
            remaining -= start.Length;
        }
        if (end != null)
        {
            remaining -= end.Length;
        }

        while (remaining > 0)
        {
            SubsetMetaData subset = set.GetRandomWeightedValidSubset(m_previousSubsets);
            if (subset == null)
            {
                tiles.Add(empty);
                remaining -= Mathf.Max(empty.Length, 1);
                continue;
            }

            m_previousSubsets.Add(subset);
            if (m_previousSubsets.Count > m_subsetHistory)
            {
                m_previousSubsets.RemoveAt(0);
            }

            int run = Mathf.Min(LevelRandom.Range(subset.MinLength, subset.MaxLength + 1), remaining);
            SceneMetaData previous = null;
            while (run > 0)
            {
                SceneMetaData tile = subset.GetRandomWeightedTileExcluding(subset.Tiles.Count > 1 ? previous : null, run);
                if (tile == null)
                {
                    tile = empty;
                }
                tiles.Add(tile);
                int length = Mathf.Max(tile.Length, 1);
                run -= length;
                remaining -= length;
                previous = tile;
            }
        }

        if (end != null)
        {
            tiles.Add(end);
        }
        return tiles;
    }

    private GameObject CreateTile(SceneMetaData data, Transform parent, float z, SetMetaData set)
    {
        GameObject prefab = Resources.Load<GameObject>(data.ScenePath);
        GameObject tile = prefab != null ? Instantiate(prefab, parent) : new GameObject(data.name);
        tile.name = data.name;
        tile.transform.SetParent(parent, false);
        tile.transform.localPosition = new Vector3(0f, 0f, z);

        int rows = Mathf.Max(data.Length, 1);
        ResourcesObject groundResource = set.GetGroundTile();
        if (groundResource == null && m_schema.m_defaultGroundPrefab != null && m_schema.m_defaultGroundPrefab.IsValid())
        {
            groundResource = m_schema.m_defaultGroundPrefab;
        }
        GameObject ground = groundResource != null ? groundResource.LoadAs<GameObject>() : null;
        for (int row = 0; ground != null && row < rows; ++row)
        {
            GameObject groundTile = Instantiate(ground, tile.transform);
            groundTile.transform.localPosition = new Vector3(0f, 0f, row * m_tileLength);
        }

        PlaceDoodads(set, tile.transform, rows);
        PlacePowerUp(tile);
        return tile;
    }

    private void PlaceDoodads(SetMetaData set, Transform tile, int rows)
    {
        if (set.Doodads == null)
        {
            return;
        }

        GameRandom random = LevelRandom;
        foreach (DoodadData doodad in set.Doodads)
        {
            for (int i = 0; doodad != null && doodad.DoodadPrefab != null && i < doodad.Number * rows; ++i)
            {
                GameObject instance = Instantiate(doodad.DoodadPrefab, tile);
                instance.transform.localPosition = new Vector3(
                    random.Range(doodad.MinX, doodad.MaxX),
                    random.Range(doodad.MinY, doodad.MaxY),
                    random.Range(doodad.MinZ, doodad.MaxZ) + (i % rows) * m_tileLength);
                instance.transform.localRotation = Quaternion.Euler(
                    random.Range(doodad.RotationMin.x, doodad.RotationMax.x),
                    random.Range(doodad.RotationMin.y, doodad.RotationMax.y),
                    random.Range(doodad.RotationMin.z, doodad.RotationMax.z));
            }
        }
    }

    // Every TilesPerPowerUp tiles, one of the tile's (inactive) power-up spawners is switched on: it spawns its
    // power-up when the section becomes active. The others go.
    private void PlacePowerUp(GameObject tile)
    {
        ++m_tilesSincePowerUp;
        PowerUpSpawner[] spawners = tile.GetComponentsInChildren<PowerUpSpawner>(true);
        if (spawners.Length == 0)
        {
            return;
        }

        int keep = -1;
        if (m_tilesSincePowerUp >= TilesPerPowerUp)
        {
            keep = LevelRandom.Range(0, spawners.Length);
            m_tilesSincePowerUp = 0;
            spawners[keep].gameObject.SetActive(true);
        }

        for (int i = 0; i < spawners.Length; ++i)
        {
            if (i != keep)
            {
                DestroyImmediate(spawners[i].gameObject);
            }
        }
    }
}
