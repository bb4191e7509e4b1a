/*
 * Fills a reward slot's images and texts, skipping unassigned fields. The glow sprite is loaded
 * from Resources by the main sprite's texture name plus "_glow", so SetNewIcon needs a sprite
 * whenever GlowIcon is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRewardIcon : MonoBehaviour
{

	public Image Icon;
	public Image GlowIcon;
	public Text Description;
	public Text Quantity;

	public void SetNewIcon(Sprite sprite)
	{
		if (Icon != null)
		{
			Icon.sprite = sprite;
		}

		if (GlowIcon != null)
		{
			GlowIcon.sprite = Resources.Load<Sprite>(sprite.texture.name + "_glow");
		}
	}

	public void SetNewDescription(string description)
	{
		if (Description != null)
		{
			Description.text = description;
		}
	}

	public void SetQuantity(int quantity)
	{
		if (Quantity != null)
		{
			Quantity.text = Utilities.FormatCurrency(quantity);
		}
	}

}
