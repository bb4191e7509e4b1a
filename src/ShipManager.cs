/*
 * Keeps the runtime list of ship models built from editor-assigned data, tracks which one is
 * current, and equips ships and skins together with the skin manager and the modifier manager.
 * Awake builds the list and equips the first equippable ship. Reset rebuilds the list and also
 * picks a default skin. Equipping a ship or a skin tells the skin manager about the change, clears
 * the old modifiers and adds the new skin's modifier. Saved and awarded state travels as a nested
 * JSON dictionary: ConvertToJSON writes it, ReadRawShipData parses it into the private info
 * classes, and the load and award methods apply those to the ship models, looked up by type.
 */
using System;
using System.Collections.Generic;
using MelriLor.Core;
using MelriLor.PCubed;
using UnityEngine;

public class ShipManager : Singleton<ShipManager>
{
    #region Retrieved from outside
    /// <summary>
    /// Top-level key that holds the current ship type; ReadRawShipData reads every other top-level
    /// key as a ship type.
    /// </summary>
    private const string CurrentShipKey = "CurrentShip";
    /// <summary>
    /// Unlock flag key, used both in each ship's dictionary and in each skin's dictionary.
    /// </summary>
    private const string IsUnlockedKey = "U";
    private const string CurrentSkinKey = "CurrentSkin";
    private const string SkinsListKey = "Skins";
    /// <summary>
    /// Key for the skin type strings flagged as newly unlocked; unlike the Skins entry, its value
    /// is a list, not a dictionary.
    /// </summary>
    private const string NewSkinsListKey = "NewSkins";

    #endregion
    #region  Set In Editor

    [SerializeField]
    private List<ShipModelData> m_shipData;

    [SerializeField]
    private ShipModifierManager m_modManager;

    /// <summary>
    /// Index into m_ships of the current ship; it starts at 0 and only EquipShip changes it.
    /// </summary>
    private int CurrentShipIndex;
    private int m_randomCount;
    /// <summary>
    /// Set after the first full population, so later calls to PopulateShipListFromData skip the
    /// rebuild unless a hard reset is asked for.
    /// </summary>
    private bool m_initialised;

    [SerializeField] private int m_duplicateSkinValue = 250;
    /// <summary>
    /// Percentage of the original price that skins keep when the discount is applied: 50 turns a
    /// price of 1000 into 500.
    /// </summary>
    [SerializeField] private int m_premiumDiscountPercent = 50;
    #endregion 

    private List<ShipModel> m_ships = new List<ShipModel>();

    public int DuplicateSkinValue { get { return m_duplicateSkinValue; } }
    public List<ShipModel> Ships { get { return m_ships; } }
    /// <summary>
    /// Null only while the list is empty; otherwise the ship at CurrentShipIndex.
    /// </summary>
    public ShipModel CurrentShip { get { return m_ships.Count > 0 ? m_ships[CurrentShipIndex] : null; } }
    public ShipModifierManager ModManager { get { return m_modManager; } }
    public int PremiumDiscountPercent { get { return m_premiumDiscountPercent; } }
    #region Initialisation
    /// <summary>
    /// Builds the models, then equips the first unlocked, typed ship without touching its skin.
    /// </summary>
    public void Awake ()
    {
        PopulateShipListFromData();      
        EquipDefaultShip();
    }

    /// <summary>
    /// Rebuilds every model from data regardless of m_initialised, then re-equips a default ship
    /// and its first equippable skin.
    /// </summary>
    public void Reset()
    {
        PopulateShipListFromData(true);
        EquipDefaultShip(true);
    }

    public void PopulateShipListFromData(bool hardReset = false)
    {
        if(m_initialised && !hardReset)
        {
            return;
        }

        if (m_shipData == null)
        {
            Log.Warning("We have NO Ship data! Please make sure there is some assigned to the ShipManager object.");
            return;
        }

        // Clears the list first, so a hard reset replaces the models rather than appending a
        // second set.
        Ships.Clear();

        foreach (var data in m_shipData)
        {
            // One model per data entry, in the same order; UpdateValuesFromPayload relies on this
            // when it indexes both lists together.
            ShipModel ship = new ShipModel(data);            
            m_ships.Add(ship);
        }

        // The discount is applied only when the IAPStore feature is off, and only to the models
        // just built.
        if (!FeatureManager.Instance.IAPStore)
        {
            ApplyPremiumDiscount();
        }

        m_initialised = true;
    }

    public void ApplyPremiumDiscount()
    {
        foreach (ShipModel ship in m_ships)
        {
            foreach (Skin skin in ship.Skins)
            {
                // Skins in the Special pool keep their full price.
                if (skin.Pool == SkinPool.Special)
                {
                    continue;
                }
                
                // Scales the price by the percentage and rounds to an int: with 50, a price of 30
                // becomes 15.
                skin.Price = Mathf.RoundToInt(skin.Price * m_premiumDiscountPercent * 0.01f);
            }
        }
    }


    public void UpdateValuesFromPayload()
    {
        // Makes sure the models exist before they are indexed below.
        if(!m_initialised)
        {
            PopulateShipListFromData();
        }

        var count = m_shipData.Count;
        for(var i = 0;  i < count; ++i)
        {
            m_ships[i].UpdateValuesFromPayload();
        }
    }

    #endregion 


    #region Equippage Methods 

    // every shipmodel is populated on game start, because they all have values which aren't saved out and therefore aren't populated from profile saves.
    // ; we need to equip the default ship so the player has a ship in play, and a list of unlocked skins to browse.

    public void EquipDefaultShip(bool equipDefaultSkin = false)
    {
        // find the first ship that is unlocked (there will generally always be one) and set it as the default.
        foreach (ShipModel ship in Ships)
        {
            // Passing isReload skips the same-type check in CanEquipShip, so the loop only passes
            // over null, locked or typeless ships.
            if(EquipShip(ship, true))
            {
                if (equipDefaultSkin)
                {
                    // Called only after EquipShip has succeeded, because CanEquipSkin and
                    // EquipSkin act on CurrentShip rather than on the ship passed in.
                    EquipDefaultShipSkin(ship);
                }
                break;
            }
        }

        if(CurrentShip == null)
        {
            Log.Warning("No ships unlocked to set as default, Check that the manager is populated");
        }
    }

    public void EquipDefaultShipSkin(ShipModel ship)
    {
        List<Skin> skins = ship.Skins;
        
        // find the first skin that can be equipped and equip it.
        foreach (Skin skin in skins)
        {
            // CanEquipSkin refuses null or typeless skins and the type the current ship already
            // wears, so this picks the first other skin in list order.
            if (CanEquipSkin(skin))
            {
                EquipSkin(skin);
                break;
            }
        }
    }

    public bool EquipShip(ShipModel newShip, bool isReload = false)
    {
        if (CanEquipShip(newShip, isReload))
        {
            // Read before the index changes, since CurrentShip is derived from CurrentShipIndex.
            ShipModel previousShip = CurrentShip;
        
            // Matches by reference, so the ship passed in must be one of the models in m_ships.
            CurrentShipIndex = m_ships.FindIndex(x => x == newShip);
            
            Skin previousSkin = null;

            if(previousShip != null)
            {
                previousSkin = previousShip.CurrentSkin;
            }

            // Modifiers are cleared only when a previous skin existed, so the first equip at
            // startup just adds one.
            if(previousSkin != null)
            {
                ModManager.RemoveModifiers();
            }
            // The skin manager is told of the change before the new skin's modifier is applied.
            SkinManager.Instance.OnShipChanged(previousSkin, newShip.CurrentSkin);
            ModManager.AddModifier(newShip.CurrentSkin.Modifier);

            return true;
        }

        return false;

    }

    public bool IsNewlyUnlocked(Skin skin)
    {
        // Expects a current ship, and checks only that ship's list.
        return CurrentShip.NewlyUnlockedSkins.Contains(skin);
    }

    public void SetNewlyUnlocked(Skin skin, bool newUnlock)
    {
        // Adds the skin when newUnlock is true, without creating duplicates; otherwise removes it
        // if it is present.
        if(newUnlock)
        {
            if (!CurrentShip.NewlyUnlockedSkins.Contains(skin))
            {
                CurrentShip.NewlyUnlockedSkins.Add(skin);
            }

            return;
        }

        if (CurrentShip.NewlyUnlockedSkins.Contains(skin))
        {
            CurrentShip.NewlyUnlockedSkins.Remove(skin);
        }
    }
    public bool IsEquipped (Skin skin)
    {
        // Compares skin data rather than Skin instances, so a different Skin object that wraps the
        // same data counts as equipped.
        return skin != null && CurrentShip != null && CurrentShip.CurrentSkin.Data == skin.Data;
    }
    public bool PreviewSkin(Skin previewSkin)
    {
        return SkinManager.Instance.PreviewSkin(previewSkin);
    }
 
    public bool EquipSkin(Skin newSkin)
    {


        // The skin manager is asked only after CanEquipSkin passes; modifiers and CurrentSkin
        // change only if the skin manager also returns true.
        if (CanEquipSkin(newSkin) && SkinManager.Instance.EquipSkin(CurrentShip.CurrentSkin, newSkin))
        {
            ModManager.RemoveModifiers();
            ModManager.AddModifier(newSkin.Modifier);

            // Set last, after the old skin has been handed to the skin manager above.
            CurrentShip.CurrentSkin = newSkin;
            return true;
        }
        return false;
    }

    public void RestoreEquippedSkin()
    {
        SkinManager.Instance.RestoreEquippedSkin(CurrentShip.CurrentSkin);
    }

    public bool CanEquipShip(ShipModel newShip, bool isReload = false)
    {
        if (newShip == null)
        {
            Log.Debug("Cannot equip ship! ship is null!");
            return false;
        }
        else if (!newShip.Unlocked)
        {
            Log.Warning("Cannot equip ship! Ship is not unlocked! name: " + newShip.Name);
            return false;
        }

        else if (newShip.Type == ShipType.None)
        {
            Log.Debug("Cannot equip ship! Ship is not a valid type! type: " + newShip.Type.ToString());
            return false;
        }

        // On a normal switch, a ship of the type already current is refused; reloads bypass this
        // so the current ship can be equipped again.
        if (!isReload && CurrentShip != null)
        {
            if (CurrentShip.Type == newShip.Type)
            {
                Log.Debug("Cannot equip ship! This ship type is already equipped! type: " + CurrentShip.Type.ToString());
                return false;
            }
        }

        return true;
    }

    public bool CanEquipSkin(Skin newSkin)
    {
        if (newSkin == null)
        {
            Log.Debug("Cannot equip skin! skin is null!");
            return false;
        }
        else if (newSkin.Type == ShipSkinType.None)
        {
            Log.Debug("Cannot equip skin! Skin is not a valid type! type: " + newSkin.Type.ToString());
            return false;
        }
        
        if (CurrentShip == null)
        {
            Log.Debug("Cannot equip skin! SelectedShip is null!");
            return false;
        }
        
        // A ship with no current skin accepts any valid skin; otherwise the type it already wears
        // is refused, so re-equipping the same skin returns false.
        if (CurrentShip.CurrentSkin != null)
        {
            if (CurrentShip.CurrentSkin.Type == newSkin.Type)
            {
                Log.Debug("Cannot equip skin! This skin type is already equipped!");
                return false;
            }
        }
        

        return true;
    }
    #endregion
    #region Getters

    public ShipModel GetShipByEnum(ShipType type)
    {

        // Returns the first ship of that type in list order, or null.
        foreach (ShipModel ship in Ships)
        {
            if (ship.Type == type)
            {
                return ship;
            }
        }

        Log.Debug("Cannot find ship by enum! type: " + type.ToString());
        return null;
    }

    public Skin CreateShipSkinMissionReward (int shipID)
    {
        if (shipID >= ShipManager.Instance.Ships.Count || ShipManager.Instance.Ships [shipID] == null)
        {
            Log.Debug("Invalid shipID: " + shipID);
            return null;
        }

        var skinsFromPool = ShipManager.Instance.Ships [shipID].GetSkinsFromPool(SkinPool.Mission);
       
        if (skinsFromPool == null)
        {
            Log.Debug("Invalid pool: " + SkinPool.Mission);
            return null;
        }

        // Random.Range with ints excludes the upper bound, so with 4 mission skins the index is 0
        // to 3.
        int tierSkinIndex = UnityEngine.Random.Range (0, skinsFromPool.Count);
        Skin skin = skinsFromPool [tierSkinIndex];
        if (skin == null)
        {
            Log.Debug("Could not find skin: " + tierSkinIndex);
            return null;
        }

        return skin;
    }

    /// <summary>
    /// Returns the Skin objects, on known ships, whose entries are flagged unlocked, without
    /// changing any unlock state; AwardSkins walks the same data but unlocks them.
    /// </summary>
    public List<Skin> GetSkinsFromReward(string jsonData, int version)
    {
        ConvertedShipData data = ReadRawShipData(jsonData, version);

        if (data == null)
        {
            Log.Debug("Cannot award ships! Could not read json data! data: " + jsonData);
            return null;
        }

        List<Skin> skins = new List<Skin>();
        foreach (ShipInfo ship in data.Data)
        {
            ShipModel s = GetShipByEnum(ship.Type);
            
            if (s == null)
            {
                continue;
            }

            foreach (SkinInfo skin in ship.Skins)
            {
                if (skin.Unlocked == false)
                {
                    continue;
                }

                Skin shipSkin = s.GetSkinByEnum(skin.Type);

                if (shipSkin != null)
                {
                    skins.Add(shipSkin);
                }
            }
        }

        return skins;
    }

    public void AwardShips(string jsonData, int version)
    {
        ConvertedShipData data = ReadRawShipData(jsonData, version);

        if (data == null)
        {
            Log.Debug("Cannot award ships! Could not read json data! data: " + jsonData);
            return;
        }

        foreach (ShipInfo ship in data.Data)
        {
            // Only ever sets Unlocked to true; ships flagged false, or with no flag, stay as they
            // are.
            if (ship.Unlocked)
            {
                ShipModel s = GetShipByEnum(ship.Type);
                if (s != null)
                {
                    s.Unlocked = true;
                }
            }
        }
    }

    public void AwardSkins(string jsonData, int version, string source = "", bool skipAnalytics = false)
    {
        ConvertedShipData data = ReadRawShipData(jsonData, version);

        if (data == null)
        {
            Log.Debug("Cannot award skins! Could not read json data! data: " + jsonData);
            return;
        }

        foreach (ShipInfo ship in data.Data)
        {
            ShipModel s = GetShipByEnum(ship.Type);
            if (s == null)
            {
                continue;
            }

            foreach (SkinInfo skin in ship.Skins)
            {
                if (skin.Unlocked == false)
                {
                    continue;
                }

                Skin shipSkin = s.GetSkinByEnum(skin.Type);

                if (shipSkin != null)
                {
                    // Unlocking goes through the ship model, which receives the source and the
                    // analytics flag.
                    s.UnlockSkin(shipSkin, source, skipAnalytics);
                }
            }
        }
    }

    /// <summary>
    /// Scans the ships and their skins in list order and returns the data of the first Gift-pool
    /// skin, or null when there is none.
    /// </summary>
    public SkinData GetShipGift()
    {
        for (int i = 0; i < Ships.Count; i++)
        {
            List<Skin> skins = Ships[i].Skins;
            for (int j = 0; j < skins.Count; j++)
            {
                if (skins[j].Pool == SkinPool.Gift)
                {
                    return skins[j].Data;
                }
            }
        }
        return null;
    }

    #endregion 

    #region Serialisation 
    private ConvertedShipData ReadRawShipData(string jsonData, int version)
    {
        // The literal "0" is rejected just like empty data.
        if (string.IsNullOrEmpty(jsonData) || jsonData == "0")
        {
            Log.Warning("Cannot award Ship! JSON data is invalid!");
            return null;
        }
        
        object o = JSON.Deserialise(jsonData);
        
        if (o == null)
        {
            Log.Warning("Cannot award ship from JSON! Unable to deserialise JSON! json:" + jsonData); 
            return null;
        }

        ConvertedShipData convertedShipData = new ConvertedShipData();
        // The top level must deserialise to a string-keyed dictionary; anything else yields null.
        Dictionary<string, object> values = o as Dictionary<string, object>;
        if (values == null)
        {
            Log.Warning("Cannot award ship from JSON! Unable to deserialise JSON! json:" + jsonData);
            return null;
        }

        foreach (KeyValuePair<string, object> pair in values)
        {
            // The current-ship entry may appear anywhere among the keys; every other key is read
            // as a ship.
            if (pair.Key == CurrentShipKey)
            {
                // this is the top level of the data describing the current loadout.
                // so: { "CurrentShip" : "MQ", [...] }

                convertedShipData.CurrentShip = ShipTypes.Convert(pair.Value as string);
            }
            else
            {
                // otherwise, let's process each ship.
                // - UNLOCK STATUS
                // - CURRENT SKIN
                // - LIST OF SKINS, each containing 
                // -    UNLOCK STATUS FOR EACH SKIN

                //      {
                //      "MQ"
                //      :                    // FIRST PAIR: pair.Key, pair.Value;
                //          {
                //          "U"              // 1st pair.Value dictionary key "U"
                //          :    
                //          true,            // - 1st pair.Value dictionary value
                //          "CurrentSkin"    // 1st pair.Value dictionary key "CurrentSkin"
                //          :   
                //          "QO1",           // - 2nd pair.Value dictionary value
                //          "Skins"          // 1st pair.Value dictionary key "Skins"
                //          :                // - "Skins" key, pair.Value
                //              {
                //              "QO1"        // 2nd pair.Value dictionary key "QO1"
                //              :                   
                //                  {
                //                  "U"      // 
                //                  :    
                //                  true     // - 2nd pair.Value dictionary value

                //                  }, //(next skin)
                // etc, etc.. ,
                //     }
                // ,(next ship)
                //      }

                ShipInfo shipInfo = new ShipInfo();
                // Unknown keys still produce a ShipInfo; the callers drop any whose type has no
                // matching model.
                shipInfo.Type = ShipTypes.Convert(pair.Key);
                Dictionary<string, object> shipDictionary = pair.Value as Dictionary<string, object>;
                // A missing flag, or a missing ship dictionary, reads as locked.
                shipInfo.Unlocked = GetBoolFromData(shipDictionary, IsUnlockedKey); // 1st pair.Value dictionary key "U"
                shipInfo.CurrentSkin = GetSkinTypeFromData(shipDictionary, CurrentSkinKey);
                if (shipDictionary.ContainsKey(SkinsListKey))
                {
                    Dictionary<string, object> skinsList = shipDictionary[SkinsListKey] as Dictionary<string, object>;
                    foreach (KeyValuePair<string, object> skin in skinsList)
                    {
                        SkinInfo skinInfo = new SkinInfo();
                        skinInfo.Type = ShipSkinTypes.Convert(skin.Key);
                        Dictionary<string, object> skinDictionary = skin.Value as Dictionary<string, object>;
                        skinInfo.Unlocked = GetBoolFromData(skinDictionary, IsUnlockedKey);
                     
                        shipInfo.Skins.Add(skinInfo);
                    }
                }

                // NewSkins entries are type strings; those that convert to None are dropped.
                if (shipDictionary.ContainsKey(NewSkinsListKey))
                {
                    List<object> newSkins = shipDictionary[NewSkinsListKey] as List<object>;

                    foreach (object newSkin in newSkins)
                    {
                        ShipSkinType type = ShipSkinTypes.Convert(newSkin as string);
                        if (type == ShipSkinType.None)
                        {
                            continue;
                        }
                        shipInfo.NewlyUnlockedSkins.Add(type);
                    }
                }

                convertedShipData.Data.Add(shipInfo);
            }
        }
        return convertedShipData;
    }

    /// <summary>
    /// Produces the same nested shape that ReadRawShipData parses, so a saved string can be passed
    /// straight back to LoadFromJSON.
    /// </summary>
    public string ConvertToJSON()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();

        // Ensures there is a current ship before its type is written.
        if(CurrentShip == null)
        {
            EquipDefaultShip();
        }

        data.Add(CurrentShipKey, ShipManager.Instance.CurrentShip.Type);

        foreach (ShipModel ship in Ships)
        {
            if (ship == null)
            {
                continue;
            }

            Dictionary<string, object> shipDictionary = new Dictionary<string, object>();
            shipDictionary.Add(IsUnlockedKey, ship.Unlocked);
            // A ship without a current skin saves None, which LoadFromJSON ignores when it
            // restores skins.
            shipDictionary.Add(CurrentSkinKey, ship.CurrentSkin != null ? ship.CurrentSkin.Type.ToString() : ShipSkinType.None.ToString());

            // Save out newly unlocked skins
            List<string> newUnlockSkinList = new List<string>(ship.NewlyUnlockedSkins.Count);
            foreach (Skin skin in ship.NewlyUnlockedSkins)
            {
                if (skin == null)
                {
                    continue;
                }
                newUnlockSkinList.Add(skin.Type.ToString());
            }

            shipDictionary.Add(NewSkinsListKey, newUnlockSkinList);

            // Now skins
            Dictionary<string, object> shipSkinDictionary = new Dictionary<string, object>();
            foreach (Skin skin in ship.Skins)
            {
                if (skin == null)
                {
                    continue;
                }

                Dictionary<string, object> skinDictionary = new Dictionary<string, object>();
                skinDictionary.Add(IsUnlockedKey, skin.Unlocked);
                // Keyed by type name, so each ship's skins must have distinct types or
                // Dictionary.Add throws; the same holds for ship types below.
                shipSkinDictionary.Add(skin.Type.ToString(), skinDictionary);
            }
            shipDictionary.Add(SkinsListKey, shipSkinDictionary);

            data.Add(ship.Type.ToString(), shipDictionary);
        }

        string outputJSON = JSON.Serialise(data);
        Log.Debug("SAVING SHIP JSON: " + outputJSON);
        return outputJSON;
    }

    public void LoadFromJSON(string json)
    {
        // Does nothing if the models already exist, so loading lays the saved state over the
        // current models.
        PopulateShipListFromData();
        Log.Debug("LOADING FROM SHIP JSON: " + json);
        ConvertedShipData data = ReadRawShipData(json, 1);

        if (data == null)
        {
            Log.Debug("Cannot load ship info from profile! Unable to convert raw json! json: " + json);
            return;
        }

        foreach (ShipInfo ship in data.Data)
        {
            ShipModel s = GetShipByEnum(ship.Type);
            if (s == null)
            {
                Log.Debug("Could not find ship! type: " + ship.Type.ToString());
                continue;
            }

            // Unlike AwardShips, the saved flag is applied both ways, so a save can lock a ship
            // again.
            s.Unlocked = ship.Unlocked;
            foreach (SkinInfo skin in ship.Skins)
            {
                Skin shipSkin = s.GetSkinByEnum(skin.Type);
                if (shipSkin == null)
                {
                    Log.Debug("Could not find skin! type: " + skin.Type.ToString());
                    continue;
                }

                // Skins absent from the save keep their current state.
                shipSkin.Unlocked = skin.Unlocked;
            }

            Skin currentSkin = s.GetSkinByEnum(ship.CurrentSkin);
            // An unknown or None current skin leaves the ship's existing skin in place.
            if(currentSkin != null && currentSkin.Type != ShipSkinType.None)
            {
                s.CurrentSkin = currentSkin;
            }
            // The newly-unlocked list is replaced outright, and types with no matching skin are
            // dropped.
            s.NewlyUnlockedSkins = new List<Skin>();
            foreach (ShipSkinType type in ship.NewlyUnlockedSkins)
            {
                Skin newSkin = s.GetSkinByEnum(type);
                if (newSkin == null)
                {
                    continue;
                }
                s.NewlyUnlockedSkins.Add(newSkin);
            }
        }

        ShipModel loadTimeShip = GetShipByEnum(data.CurrentShip);
        // isReload lets the saved ship be equipped even if it is already current; a missing or
        // locked ship falls back to the first equippable one.
        if(!EquipShip(loadTimeShip, true))
        {
            EquipDefaultShip();
        }


        foreach (ShipModel ship in Ships)
        {
            Log.Debug(ship.ToString());
        }
    }

    public void LoadFromPrivateUserState(object state)
    {
        if (state == null)
        {
            Log.Warning("Cannot update Ships/Skins from Private User State!");
        }

        // A state that is not a string becomes null, which ReadRawShipData rejects after the
        // models have been populated.
        string json = state as string;
        LoadFromJSON(json);
    }

    /// <summary>
    /// Finds the ship that owns a skin with exactly this data and returns minimal reward JSON for
    /// it, or an empty string when no ship has it.
    /// </summary>
    public string CreateSkinRewardJSON(SkinData skinData, bool unlock = true)
    {
        if(skinData == null)
        {
            return string.Empty;
        }

        ShipModel ship = null;
        Skin skin = null;
        foreach (ShipModel shipModel in Ships)
        {
            if(shipModel == null)
            {
                continue;
            }

            foreach(Skin shipSkin in shipModel.Skins)
            {
                if(shipSkin == null)
                {
                    continue;
                }
                if(shipSkin.Data == null)
                {
                    continue;
                }
                if (shipSkin.Data == skinData)
                {
                    ship = shipModel;
                    skin = shipSkin;
                    // Exits only the inner loop; the check below stops the outer one.
                    break;
                }
            }
            if (ship != null)
            {
                break;
            }
        }
        if (ship == null)
        {
            return string.Empty;
        }

        Dictionary<string, object> values = new Dictionary<string, object>();
        Dictionary<string, object> shipDictionary = new Dictionary<string, object>();
        Dictionary<string, object> shipSkinDictionary = new Dictionary<string, object>();
        Dictionary<string, object> skinDictionary = new Dictionary<string, object>();
        // The result holds only the ship's Skins entry, with one skin and its unlock flag. When it
        // is read back, the ship's own flag is missing and parses as false, so AwardShips ignores
        // it while AwardSkins unlocks the skin.
        skinDictionary.Add(IsUnlockedKey, unlock);
        shipSkinDictionary.Add(skinData.Type.ToString(), skinDictionary);
        shipDictionary.Add(SkinsListKey, shipSkinDictionary);
        values.Add(ship.Type.ToString(), shipDictionary);
        return JSON.Serialise(values);
    }

    /// <summary>
    /// Intermediate result of ReadRawShipData: the saved current ship plus one ShipInfo per ship
    /// key.
    /// </summary>
    private class ConvertedShipData
    {
        public ShipType CurrentShip;
        public List<ShipInfo> Data = new List<ShipInfo>();
    }

    /// <summary>
    /// Per-ship values read from JSON, still held as enum types until they are matched to models.
    /// </summary>
    private class ShipInfo
    {
        public bool Unlocked;
        public ShipType Type;
        public ShipSkinType CurrentSkin;
        public List<SkinInfo> Skins = new List<SkinInfo>();
        public List<ShipSkinType> NewlyUnlockedSkins = new List<ShipSkinType>();
    }

    private class SkinInfo
    {
        public bool Unlocked;
        public ShipSkinType Type;
    }

    private ShipType GetShipTypeFromData(Dictionary<string, object> data, string key)
    {
        string output = string.Empty;
        if(Helpers.TryGetTypedValue(data, key, output, out output))
        {
            if(!string.IsNullOrEmpty(output))
            {
                return ShipTypes.Convert(output);
            }
        }
        return ShipType.None;
    }

    /// <summary>
    /// Returns None unless the lookup succeeds with a non-empty string.
    /// </summary>
    private ShipSkinType GetSkinTypeFromData(Dictionary<string, object> data, string key)
    {
        string output = string.Empty;
        if (Helpers.TryGetTypedValue(data, key, output, out output))
        {
            if (!string.IsNullOrEmpty(output))
            {
                return ShipSkinTypes.Convert(output);
            }
        }
        return ShipSkinType.None;
    }

    private bool GetBoolFromData(Dictionary<string, object> data, string key)
    {
        if(data == null)
        {
            return false;
        }
        // A missing dictionary or key reads as false; a present value is cast straight to bool.
        return data.ContainsKey(key) ? (bool)data[key] : false;
    }

    #endregion


}
