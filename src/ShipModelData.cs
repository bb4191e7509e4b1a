using System.Collections.Generic;
using UnityEngine;

// A ship and its skins, as the ShipManager's data lists them.
public class ShipModelData : ScriptableObject
{
    public ShipType Type;
    public string Name;
    public bool UnlockedByDefault = true;
    public List<SkinData> Skins = new List<SkinData>();
}
