using System.Collections.Generic;
using System.Text;
using MelriLor.Core;

public class ShipModel
{
    private readonly ShipModelData m_data;

    public ShipModel(ShipModelData data)
    {
        m_data = data;
        Type = data.Type;
        Name = data.Name;
        Unlocked = data.UnlockedByDefault;
        Skins = new List<Skin>();
        NewlyUnlockedSkins = new List<Skin>();

        foreach (SkinData skinData in data.Skins)
        {
            Skins.Add(new Skin(skinData));
        }

        CurrentSkin = Skins.Find(x => x.Unlocked);
        if (CurrentSkin == null && Skins.Count > 0)
        {
            CurrentSkin = Skins[0];
        }
    }

    public ShipType Type { get; private set; }
    public string Name { get; private set; }
    public bool Unlocked { get; set; }
    public List<Skin> Skins { get; private set; }
    public Skin CurrentSkin { get; set; }
    public List<Skin> NewlyUnlockedSkins { get; set; }

    // Takes the skins' price and pool again from their data.
    public void UpdateValuesFromPayload()
    {
        foreach (Skin skin in Skins)
        {
            skin.UpdateValuesFromData();
        }
    }

    public List<Skin> GetSkinsFromPool(SkinPool pool)
    {
        return Skins.FindAll(x => x.Pool == pool);
    }

    public Skin GetSkinByEnum(ShipSkinType type)
    {
        if (type == ShipSkinType.None)
        {
            return null;
        }
        return Skins.Find(x => x.Type == type);
    }

    public void UnlockSkin(Skin skin, string source, bool skipAnalytics)
    {
        if (skin == null)
        {
            Log.Warning("Cannot unlock a null skin on ship " + Type);
            return;
        }

        if (skin.Unlocked)
        {
            Log.Debug("Skin already unlocked: " + skin.Type);
            return;
        }

        skin.Unlocked = true;
        if (!NewlyUnlockedSkins.Contains(skin))
        {
            NewlyUnlockedSkins.Add(skin);
        }

        if (!skipAnalytics)
        {
            Log.Info(string.Format("Skin unlocked: ship:{0} skin:{1} source:{2}", Type, skin.Type, source));
        }
    }

    public override string ToString()
    {
        StringBuilder text = new StringBuilder();
        text.AppendFormat("ShipModel: {0} Unlocked:{1} CurrentSkin:{2} Skins:", Type, Unlocked, CurrentSkin != null ? CurrentSkin.Type : ShipSkinType.None);
        foreach (Skin skin in Skins)
        {
            text.AppendFormat(" {0}{1}", skin.Type, skin.Unlocked ? "(U)" : string.Empty);
        }
        return text.ToString();
    }
}
