/*
 * Records, shrinks, stores and replays a ghost: a list of timestamped positions. Start must run
 * before AddEntry, since it creates the list and records start time, sample period and map seed.
 * GetPositionAtTime interpolates between samples. ResizeToFit meets a byte budget by alternating
 * Condense, which drops samples on straight runs, with Resample, which rebuilds the list at a
 * longer period. SaveToDisk and LoadFromDisk use a versioned one-value-per-line text format, and
 * Clone copies the entry list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using System.Runtime.InteropServices;

using UnityEngine;
using MelriLor.Core;

public class GhostReplay
{
    public struct ReplayEntry
    {
        public Vector3 position;
        public float timeStamp;
    };

    /// <summary>
    /// Written as the first line of a save; LoadFromDisk rejects any other value.
    /// </summary>
    const int GhostFileVersion = 1;
    /// <summary>
    /// Initial list capacity for a new recording, 50 × 1024 = 51,200 entries.
    /// </summary>
    const int PreallocatedEntries = 50 * 1024;

    public long m_timeStamp;
    /// <summary>
    /// Sampling interval; Resample replaces it with the new, longer period.
    /// </summary>
    public float m_samplePeriod;
    public int m_mapSeed;
    public List<ReplayEntry> m_replayEntries;

    public GhostReplay() { }

    public void Start(float sample_period)
    {
        m_timeStamp = DateTime.UtcNow.Ticks;

        m_samplePeriod = sample_period;
        m_mapSeed = Singleton<MapSeedManager>.Instance.Seed;

        // The constructor leaves m_replayEntries null, so AddEntry only works after this call.
        m_replayEntries = new List<ReplayEntry>(PreallocatedEntries);
    }

    public void AddEntry(ReplayEntry new_entry)
    {
        m_replayEntries.Add(new_entry);
    }

    /// <summary>
    /// Expects a non-empty list, since the fallback reads the last entry. Scans pairs in order for
    /// the first with entry_0.timeStamp &lt;= time &lt; entry_1.timeStamp; a time before the first
    /// stamp, or at or after the last, finds no pair and returns the final position.
    /// </summary>
    public Vector3 GetPositionAtTime(float time)
    {
        for (int index = 0; index < m_replayEntries.Count - 1; ++index)
        {
            ReplayEntry entry_0 = m_replayEntries[index];
            ReplayEntry entry_1 = m_replayEntries[index + 1];

            if (entry_0.timeStamp <= time &&
                entry_1.timeStamp > time)
            {
                if (index == m_replayEntries.Count - 1)
                {
                    return entry_0.position;
                }

                // Return the other position if we are going backwards - don't
                // interpolate on the assumption that it will look a bit odd
                if (entry_0.position.z > entry_1.position.z)
                {
                    return entry_1.position;
                }

                // Linear interpolation within the pair: stamps 1.0 and 1.2 with z 10 and 14 at
                // time 1.05 give fraction 0.25 and z 11.
                float fraction = (time - entry_0.timeStamp) / (entry_1.timeStamp - entry_0.timeStamp);
                fraction = Mathf.Clamp(fraction, 0f, 1f);

                return Vector3.Lerp(entry_0.position, entry_1.position, fraction);
            }
        }

        Debug.Log("GhostReplay: Falling back to final position");
        return m_replayEntries[m_replayEntries.Count - 1].position;
    }

    public int GetSize()
    {
        // An empty replay is 0 bytes and avoids indexing entry 0.
        if (m_replayEntries.Count == 0)
        {
            return 0;
        }

        // Every entry has the same marshalled size, four floats or 16 bytes, so 1,000 entries
        // report 16,000.
        int entry_size = Marshal.SizeOf(m_replayEntries[0]);

        return m_replayEntries.Count * entry_size;
    }

    /// <summary>
    /// Repeats Condense and, if still too big, Resample at a longer period until GetSize is at most
    /// max_size. Example: 32,000 bytes against 16,000 that condenses to 24,000 gives an expand
    /// amount of 1.5, so a 0.1 period becomes 0.1 × 1.65 = 0.165.
    /// </summary>
    public void ResizeToFit(int max_size)
    {
        int current_size = GetSize();
        long resize_start = DateTime.UtcNow.Ticks;

        Debug.Log(string.Format("GhostReplay: Resizing to fit {0} (current {1})", max_size, current_size));

        // Check if this replay fits in the max size
        if (current_size < max_size)
        {
            Debug.Log("GhostReplay: No resize required");
            return;
        }

        while (current_size > max_size)
        {
            Debug.Log(string.Format("GhostReplay: Current {0} max {1}", current_size, max_size));

            // Condense the replay by removing redundant entries
            Condense();

            int new_size = GetSize();
            Debug.Log(string.Format("GhostReplay: Condensed to {0}", new_size));

            current_size = new_size;

            // Do we still need to expand?
            if (current_size > max_size)
            {
                // Work out how much to expand by
                float expand_amount = (float)current_size / (float)max_size;
                // The extra 10% lengthens the period beyond the plain size ratio; if the result is
                // still too big the loop condenses and resamples again.
                float new_period = m_samplePeriod * (expand_amount * 1.1f);

                Resample(new_period);

                current_size = GetSize();

                Debug.Log(string.Format("GhostReplay: Resized to {0}", GetSize()));
            }
        }


        Debug.Log(string.Format("GhostReplay: Resize took {0} ms", new TimeSpan(DateTime.UtcNow.Ticks - resize_start).TotalMilliseconds));
    }

    bool TimeDeltasApproximatelyEqual(float time_delta_0, float time_delta_1)
    {
        // Two time steps count as equal within 0.02, e.g. 0.10 and 0.115.
        float ACCEPTABLE_TIME_INACCURACY = 0.02f;

        return Mathf.Abs(time_delta_1 - time_delta_0) < ACCEPTABLE_TIME_INACCURACY;
    }

    bool PositionDeltasApproximatelyEqual(Vector3 pos_delta_0, Vector3 pos_delta_1)
    {
        // Each axis is compared separately against 0.1, and all three must fall within it.
        float ACCEPTABLE_POSITION_INACCURACY = 0.1f;

        return Mathf.Abs(pos_delta_0.x - pos_delta_1.x) < ACCEPTABLE_POSITION_INACCURACY &&
            Mathf.Abs(pos_delta_0.y - pos_delta_1.y) < ACCEPTABLE_POSITION_INACCURACY &&
            Mathf.Abs(pos_delta_0.z - pos_delta_1.z) < ACCEPTABLE_POSITION_INACCURACY;
    }

    /// <summary>
    /// Removes samples whose step repeats the step before them. For each index, the step from entry
    /// index to index+1 is the reference, and following steps that match it queue their starting
    /// entry for removal. At the first mismatch after a match, queued entries are removed and the
    /// scan restarts from index 0. A run that reaches the final pair without a mismatch removes
    /// nothing, and the do loop ends after a pass with no removal.
    /// </summary>
    public void Condense()
    {
        long condense_start = DateTime.UtcNow.Ticks;

        int original_size = m_replayEntries.Count;

        Debug.Log(string.Format("GhostReplay: Condensing {0} entries", original_size));

        bool condense = false;
        do
        {
            condense = false;

            // Example: z 0,1,2,3,5 at stamps 0,0.1,0.2,0.3,0.4 have steps 1,1,1, so z 1 and 2 are
            // queued; the step 3 to 5 mismatches, and the list becomes 0,3,5 before restarting.
            for (int index = 0; index < m_replayEntries.Count - 1; ++index)
            {
                ReplayEntry replay_0 = m_replayEntries[index];
                ReplayEntry replay_1 = m_replayEntries[index + 1];

                Vector3 position_delta_0 = replay_1.position - replay_0.position;
                float time_delta_0 = replay_1.timeStamp - replay_0.timeStamp;

                List<ReplayEntry> entries_to_remove = new List<ReplayEntry>();

                for (int index_run = index + 1; index_run < m_replayEntries.Count - 1; ++index_run)
                {
                    ReplayEntry replay_run_0 = m_replayEntries[index_run];
                    ReplayEntry replay_run_1 = m_replayEntries[index_run + 1];

                    Vector3 position_delta_1 = replay_run_1.position - replay_run_0.position;
                    float time_delta_1 = replay_run_1.timeStamp - replay_run_0.timeStamp;

                    if (PositionDeltasApproximatelyEqual(position_delta_0, position_delta_1) &&
                        TimeDeltasApproximatelyEqual(time_delta_0, time_delta_1))
                    {
                        // Queued by value; removal later uses List.Remove, which deletes the first
                        // equal entry in the list.
                        entries_to_remove.Add(replay_run_0);
                    }
                    else
                    {
                        // Only extend the time of a replay if we have found equal deltas
                        if (index_run != index + 1)
                        {
                            replay_0.position += position_delta_0 * (index_run - index);
                            replay_0.timeStamp += time_delta_0 * (index_run - index);

                            condense = true;
                        }

                        break;
                    }
                }

                // Leaving the for loop after a removal is needed because later indices have
                // shifted; the do loop then rescans from the start.
                if (condense)
                {
                    foreach (ReplayEntry entry in entries_to_remove)
                    {
                        m_replayEntries.Remove(entry);
                    }

                    break;
                }
            }
        } while (condense);

        Debug.Log(string.Format("GhostReplay: Condensed {0} to {1} entries", original_size, m_replayEntries.Count));

        Debug.Log(string.Format("GhostReplay: Condense took {0} ms", new TimeSpan(DateTime.UtcNow.Ticks - condense_start).TotalMilliseconds));
    }

    /// <summary>
    /// Samples every new_period from time 0 up to, but not including, the last stamp, taking each
    /// position from GetPositionAtTime on the old list. It then appends the original last entry so
    /// the end point survives, and needs a non-empty list. E.g. a last stamp of 1.0 at period 0.3
    /// gives samples at 0, 0.3, 0.6 and 0.9, plus the final one at 1.0.
    /// </summary>
    public void Resample(float new_period)
    {
        Debug.Log(string.Format("GhostReplay: Resampling to {0} from {1}", new_period, m_samplePeriod));

        List<ReplayEntry> new_replay_entries = new List<ReplayEntry>();


        float end_time = m_replayEntries[m_replayEntries.Count - 1].timeStamp;
        for (float time = 0.0f; time < end_time; time += new_period)
        {
            ReplayEntry entry = new ReplayEntry();
            entry.timeStamp = time;
            entry.position = GetPositionAtTime(time);

            new_replay_entries.Add(entry);
        }

        // Ensure we add on the final position
        ReplayEntry final_entry = new ReplayEntry();
        final_entry.timeStamp = m_replayEntries[m_replayEntries.Count - 1].timeStamp;
        final_entry.position = m_replayEntries[m_replayEntries.Count - 1].position;
        new_replay_entries.Add(final_entry);

        // Assigned only after the loop, so GetPositionAtTime reads the old entries throughout
        // sampling.
        m_replayEntries = new_replay_entries;

        m_samplePeriod = new_period;
    }

    public void SaveToDisk(string filename)
    {
        // Overwrites any existing file. Lines hold version, start ticks, map seed, sample period
        // and entry count, then four lines per entry for timestamp, x, y and z.
        TextWriter storage_device = new StreamWriter(filename, false, Encoding.UTF8);        

        storage_device.WriteLine(GhostFileVersion.ToString());

        storage_device.WriteLine(m_timeStamp.ToString());
        storage_device.WriteLine(m_mapSeed.ToString());
        storage_device.WriteLine(m_samplePeriod.ToString());
        storage_device.WriteLine(m_replayEntries.Count.ToString());

        foreach (ReplayEntry entry in m_replayEntries)
        {
            storage_device.WriteLine(entry.timeStamp.ToString());
            // Positions are rounded to two decimals while timestamps keep full ToString output, so
            // a reload differs slightly from the saved list.
            storage_device.WriteLine(entry.position.x.ToString("0.00"));
            storage_device.WriteLine(entry.position.y.ToString("0.00"));
            storage_device.WriteLine(entry.position.z.ToString("0.00"));
        }

        storage_device.Close();        
    }

    public bool LoadFromDisk(string filename)
    {
        Debug.Log("GhostReplay: Loading replay from file - " + filename);

        // The whole file is read into memory and parsed line by line in SaveToDisk order.
        TextReader storage_device = new StringReader(File.ReadAllText(filename, Encoding.UTF8));

        int version = 0;

        // Get the version number first, if we cant get this and it isn't supported then don't continue
        if (!int.TryParse(storage_device.ReadLine(), out version))
        {
            Debug.Log("Couldn't parse version number, aborting");

            return false;
        }

        if (version != GhostFileVersion)
        {
            Debug.Log(string.Format("GhostReplay: Version number mismatch ({0} != {1}), not loading replay", version, GhostFileVersion));

            return false;
        }

        // Each header value is parsed straight into its field, so a failure part way through
        // leaves earlier fields already replaced.
        if (!long.TryParse(storage_device.ReadLine(), out m_timeStamp))
        {
            Debug.Log("GhostReplay: Validation error, aborting load");
            return false;
        }

        if (!int.TryParse(storage_device.ReadLine(), out m_mapSeed))
        {
            Debug.Log("GhostReplay: Validation error, aborting load");
            return false;
        }

        if (!float.TryParse(storage_device.ReadLine(), out m_samplePeriod))
        {
            Debug.Log("GhostReplay: Validation error, aborting load");
            return false;
        }

        int claimed_entry_count = 0;
        if (!int.TryParse(storage_device.ReadLine(), out claimed_entry_count))
        {
            Debug.Log("GhostReplay: Validation error, aborting load");
            return false;
        }

        m_replayEntries = new List<ReplayEntry>();

        string line;
        // Reads four lines per entry until the text ends; a file cut off mid-entry yields a null
        // line that fails TryParse and aborts the load.
        while ((line = storage_device.ReadLine()) != null)
        {
            ReplayEntry entry = new ReplayEntry();

            if (!float.TryParse(line, out entry.timeStamp))
            {
                Debug.Log("GhostReplay: Validation error, aborting load");
                return false;
            }
            if (!float.TryParse(storage_device.ReadLine(), out entry.position.x))
            {
                Debug.Log("GhostReplay: Validation error, aborting load");
                return false;
            }
            if (!float.TryParse(storage_device.ReadLine(), out entry.position.y))
            {
                Debug.Log("GhostReplay: Validation error, aborting load");
                return false;
            }
            if (!float.TryParse(storage_device.ReadLine(), out entry.position.z))
            {
                Debug.Log("GhostReplay: Validation error, aborting load");
                return false;
            }

            m_replayEntries.Add(entry);
        }

        storage_device.Close();

        // Compared after every entry is parsed; on a mismatch the method returns false with the
        // parsed entries already stored in m_replayEntries.
        if (claimed_entry_count != m_replayEntries.Count)
        {
            Debug.Log(string.Format("GhostReplay: Entry count mismatch ({0} != {1}), not loading replay", claimed_entry_count, m_replayEntries.Count));
            return false;
        }

        Debug.Log(string.Format("GhostReplay: Loaded replay - seed {0} period {1} entries {2}", m_mapSeed, m_samplePeriod, m_replayEntries.Count));

        return true;
    }

    public GhostReplay Clone()
    {
        // ReplayEntry is a struct, so the new list holds its own copies and changes to one
        // replay's list do not affect the other.
        return new GhostReplay
        {
            m_timeStamp = this.m_timeStamp,
            m_mapSeed = this.m_mapSeed,
            m_samplePeriod = this.m_samplePeriod,
            m_replayEntries = new List<ReplayEntry>(this.m_replayEntries)
        };
    }
}
