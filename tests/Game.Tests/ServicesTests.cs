using System;
using System.IO;
using Data;
using Profile;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ServicesTests : IDisposable
{
	private readonly string m_dataPath = Path.Combine(Path.GetTempPath(), "ServicesTests-" + Guid.NewGuid().ToString("N"));

	public ServicesTests()
	{
		PlayerLoop.Reset();
		Application.persistentDataPath = m_dataPath;
	}

	public void Dispose()
	{
		StringTableData.SetOverrideLanguage("english");
		PlayerLoop.Reset();
		if (Directory.Exists(m_dataPath))
		{
			Directory.Delete(m_dataPath, true);
		}
	}

	[Fact]
	public void TextComesFromTheStringTableOfThePlayersLanguage()
	{
		Application.systemLanguage = SystemLanguage.French;
		ProfileGameSettings settings = new ProfileGameSettings();
		Assert.Equal("french", settings.Language);
		settings.Save();

		new ProfileGameSettings().Load();
		Assert.Equal("NIVEAU 7", UILocalise.GetLocalizedString("ID_LEVEL", 7));

		StringTableData.SetOverrideLanguage_Next();
		Assert.Equal("english", StringTableData.language_data[StringTableData.m_overrideLanguageIndex].language_name);
		Assert.Equal("LEVEL 7", UILocalise.GetLocalizedString("ID_LEVEL", 7));
	}

	[Fact]
	public void AKeyWithNoTextIsShownAsItIs()
	{
		Assert.Equal("ID_NOT_IN_THE_TABLE", UILocalise.GetLocalizedString("ID_NOT_IN_THE_TABLE"));
	}
}
