using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class GhostReplayTests : IDisposable
{
	readonly string m_dataPath;

	public GhostReplayTests()
	{
		PlayerLoop.Reset();
		m_dataPath = Path.Combine(Path.GetTempPath(), "GhostReplayTests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(m_dataPath);
		Application.persistentDataPath = m_dataPath;
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
		Directory.Delete(m_dataPath, true);
	}

	GhostReplay Recorded()
	{
		var replay = new GhostReplay();
		replay.Start(0.5f);
		for (int i = 0; i < 4; ++i)
		{
			replay.AddEntry(new GhostReplay.ReplayEntry { timeStamp = i * 0.5f, position = new Vector3(i, 0f, i * 100f) });
		}
		return replay;
	}

	[Fact]
	public void AReplaySavedToDiskIsReadBackWithItsSeedAndPath()
	{
		Profile.PlayerProfile.GameStatistics.LastMapSeed = 77;
		string file = Path.Combine(m_dataPath, "best.replay");
		Recorded().SaveToDisk(file);

		var loaded = new GhostReplay();
		Assert.True(loaded.LoadFromDisk(file));
		Assert.Equal(77, loaded.m_mapSeed);
		Assert.Equal(4, loaded.m_replayEntries.Count);
		Assert.Equal(new Vector3(1.5f, 0f, 150f), loaded.GetPositionAtTime(0.75f));
	}

	[Fact]
	public void ATruncatedReplayIsRefused()
	{
		string file = Path.Combine(m_dataPath, "best.replay");
		Recorded().SaveToDisk(file);
		string[] lines = File.ReadAllLines(file);
		Array.Resize(ref lines, lines.Length - 4);
		File.WriteAllLines(file, lines);

		Assert.False(new GhostReplay().LoadFromDisk(file));
	}

	// A refused file is closed again, so the next best run can be written over it.
	[Fact]
	public void AReplayOfAnOlderVersionIsRefusedAndLeftClosed()
	{
		string file = Path.Combine(m_dataPath, "best.replay");
		File.WriteAllLines(file, new[] { "0", "1", "2" });

		Assert.False(new GhostReplay().LoadFromDisk(file));
		using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
	}
}
