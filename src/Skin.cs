// A ship's skin: its data and the player's state of it.
public class Skin
{
    public Skin(SkinData data)
    {
        Data = data;
        Unlocked = data.UnlockedByDefault;
        UpdateValuesFromData();
    }

    public SkinData Data { get; private set; }
    public ShipSkinType Type { get { return Data.Type; } }
    public bool Unlocked { get; set; }
    public int Price { get; set; }
    public SkinPool Pool { get; private set; }
    public int Rarity { get { return Data.Rarity; } }

    // Localisation key of the name.
    public string Name { get { return Data.Name; } }
    public string LocalisedName { get { return UILocalise.GetLocalizedString(Data.Name); } }

    public ResourcesObject Icon { get { return Data.Icon; } }
    public ResourcesObject PrizeIcon { get { return Data.PrizeIcon; } }
    public SkinShipModifierFreePerk Modifier { get { return Data.Modifier; } }

    public void UpdateValuesFromData()
    {
        Price = Data.Price;
        Pool = Data.Pool;
    }

    public override string ToString()
    {
        return string.Format("Skin: {0} Pool:{1} Price:{2} Unlocked:{3}", Type, Pool, Price, Unlocked);
    }
}
