/*
 * Shows a skin's prize icon and localised name, keeping the skin so UnloadResources can release
 * that icon once. A null skin is logged and changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using MelriLor.Core;

public class UISkinReward : MonoBehaviour
{

	public Image Icon;
	public Text Description;

	private Skin m_skin;

	public void Populate(Skin skin)
	{
		if (skin == null)
		{
			Log.Error("Skin is null.");
			return;
		}

		m_skin = skin;
		Icon.sprite = skin.PrizeIcon.LoadAs<Sprite>(true);
		Utilities.SetText(Description, skin.LocalisedName);
	}

	public void UnloadResources()
	{
		if (m_skin != null)
		{
			m_skin.PrizeIcon.Unload();
			m_skin = null;
		}
	}
}
