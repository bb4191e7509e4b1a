using MelriLor.Core;
using UnityEngine;

// Shows skins on the ship: the equipped one, or one being previewed in the garage.
public class SkinManager : Singleton<SkinManager>
{
    [SerializeField]
    private Shader m_panelsShader;

    private Skin m_previewingSkin;
    private Skin m_shownSkin;

    public Shader PanelsShader { get { return m_panelsShader; } }
    public Skin PreviewingSkin { get { return m_previewingSkin; } }

    public void OnShipChanged(Skin previous, Skin next)
    {
        m_previewingSkin = null;
        Show(next);
    }

    public bool PreviewSkin(Skin skin)
    {
        if (skin == null)
        {
            return false;
        }
        m_previewingSkin = skin;
        Show(skin);
        return true;
    }

    public bool EquipSkin(Skin current, Skin next)
    {
        if (next == null)
        {
            return false;
        }
        m_previewingSkin = null;
        Show(next);
        return true;
    }

    public void RestoreEquippedSkin(Skin equipped)
    {
        m_previewingSkin = null;
        Show(equipped);
    }

    private void Show(Skin skin)
    {
        if (skin != null && skin != m_shownSkin)
        {
            Log.Debug("SkinManager: showing skin " + skin.Type);
        }
        m_shownSkin = skin;
    }
}
