using System;
using System.Collections.Generic;
using MelriLor.Core;
using MelriLor.PCubed;

// A limited-time event from the inbox: one skin may be worn without unlocking it until the message expires.
public class SkinEventManager : Singleton<SkinEventManager>
{
    public static event Action SkinEventEnded;

    private GameMessage m_eventMessage;
    private Skin m_specialSkin;
    private string m_kitTakenOffEvent; // the event whose kit StopEvent took off the player, put back if that event comes back

    public bool IsSkinEventActive { get; private set; }
    public Skin SpecialSkin { get { return m_specialSkin; } }

    private void Update()
    {
        if (IsSkinEventActive && m_eventMessage != null && m_eventMessage.HasExpired)
        {
            StopEvent();
        }
    }

    public void ReceiveSkinEventMessage(GameMessage message)
    {
        string skinName = string.Empty;
        if (message == null || message.Data == null || !Helpers.TryGetTypedValue(message.Data, GameMessageConstants.SkinName, out skinName))
        {
            Log.Warning("SkinEventManager: the message names no skin.");
            return;
        }

        Skin skin = FindSkin(ShipSkinTypes.Convert(skinName));
        if (skin == null)
        {
            Log.Warning("SkinEventManager: no skin named " + skinName);
            return;
        }

        if (message.HasExpired)
        {
            return;
        }

        if (IsSkinEventActive && m_specialSkin != skin)
        {
            StopEvent();
        }

        m_eventMessage = message;
        m_specialSkin = skin;
        IsSkinEventActive = true;
        if (message.GUID == m_kitTakenOffEvent)
        {
            ShipManager.Instance.EquipSkin(skin);
        }
        m_kitTakenOffEvent = null;
        Log.Debug("SkinEventManager: skin event started for " + skin.Type);
    }

    public void StopEvent()
    {
        if (!IsSkinEventActive)
        {
            return;
        }

        IsSkinEventActive = false;

        // A special skin worn without owning it goes back to an owned one.
        ShipManager shipManager = ShipManager.Instance;
        ShipModel ship = shipManager.CurrentShip;
        if (m_specialSkin != null && !m_specialSkin.Unlocked && ship != null && ship.CurrentSkin == m_specialSkin)
        {
            m_kitTakenOffEvent = m_eventMessage.GUID;
            shipManager.EquipDefaultShipSkin(ship);
        }
        m_eventMessage = null;

        if (SkinEventEnded != null)
        {
            SkinEventEnded();
        }

        m_specialSkin = null;
        Log.Debug("SkinEventManager: skin event ended");
    }

    private Skin FindSkin(ShipSkinType type)
    {
        foreach (ShipModel ship in ShipManager.Instance.Ships)
        {
            Skin skin = ship.GetSkinByEnum(type);
            if (skin != null)
            {
                return skin;
            }
        }
        return null;
    }
}
