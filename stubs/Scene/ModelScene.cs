// Stand-in for the model part of the game's Unity scene (the scene file is not in the repo): the persistent managers
// that hold the player's ships and skins, perks, power-ups, levels and daily missions, with scene values from
// Resources/Scene/<Component>.json; the daily-mission components share one object (they find each other with
// GetComponent). Once they are awake the profile is loaded into them. The tests call it (the start builds the
// same managers in host/SceneBuilder).
using System;
using System.Reflection;
using UnityEngine;

public static class ModelScene
{
    public static void Build()
    {
        GameObject ships = Manager("ShipManager", typeof(ShipManager), typeof(SkinManager), typeof(SkinEventManager));
        typeof(SkinManager).GetField("m_panelsShader", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(ships.GetComponent<SkinManager>(), Shader.Find("Custom/Ship Panels"));
        Manager("PerkManager", typeof(PerkManager));
        Manager("PowerUpManager", typeof(PowerUpManager));
        Manager("LevelUpManager", typeof(LevelUpManager));
        Manager("PremiumManager", typeof(PremiumManager));
        Manager("DailyMissionManager", typeof(DailyMissionManager), typeof(DailyMissionLocaliser), typeof(DailyMissionRewardsManager), typeof(DailyMissionTracker));

        Profile.PlayerProfile.Load();
    }

    static GameObject Manager(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        foreach (Type type in components)
        {
            Component c = go.AddComponent(type);
            TextAsset values = Resources.Load<TextAsset>("Scene/" + type.Name);
            if (values != null)
            {
                JsonUtility.FromJsonOverwrite(values.text, c);
            }
        }
        go.SetActive(true);
        return go;
    }
}
