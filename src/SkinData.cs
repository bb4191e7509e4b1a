using System;
using UnityEngine;

[Serializable]
public class SkinData
{
    public ShipSkinType Type;
    public string Name;
    public SkinPool Pool;
    public int Price;
    public int Rarity;
    public bool UnlockedByDefault;
    public ResourcesObject Icon = new ResourcesObject();
    public ResourcesObject PrizeIcon = new ResourcesObject();
    public ResourcesObject TopLeaderboard = new ResourcesObject();
    public Vector2 TopLeaderboardOffsetUV;
    public SkinShipModifierFreePerk Modifier = new SkinShipModifierFreePerk();
}
