using MelriLor.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class PowerUpUtilities
{
	/// <summary>
	/// Colour state.
	/// </summary>
	public enum ColourState
	{
		White = 0,
		Grey  = 1,
		Coloured  = 2,
	}

	/// <summary>
	/// Gets the colours.
	/// </summary>
	/// <param name="state">State.</param>
	/// <param name="data">Data.</param>
	/// <param name="mainColour">Main colour.</param>
	/// <param name="darkColour">Dark colour.</param>
	public static void GetColours( ColourState state, PowerUpData data, out Color mainColour, out Color darkColour )
	{

		mainColour = Color.white;
		darkColour = Color.white;

		switch (state )
		{
			case ColourState.White:
			{
				mainColour = PowerUpManager.Instance.WhiteMain;
				darkColour = PowerUpManager.Instance.WhiteDark;
				break;
			}

			case ColourState.Grey:
			{
				mainColour = PowerUpManager.Instance.GreyMain;
				darkColour = PowerUpManager.Instance.GreyDark;
				break;
			}

			case ColourState.Coloured:
			// Unknown states fall through to the power up's own colours. data must be non-null
			// only for this branch.
			default:
			{
				mainColour = data.MainColour;
				darkColour = data.DarkColour;
				break;
			}
		}
	}

	/// <summary>
	/// Changes the game object colour.
	/// </summary>
	/// <param name="objectsToChange">Objects to change.</param>
	/// <param name="mainColour">Main colour.</param>
	/// <param name="darkColour">Dark colour.</param>
	public static void ChangeGameObjectColour( List< GameObject > objectsToChange, Color mainColour, Color darkColour )
	{
		for (int i = 0; i < objectsToChange.Count; i++) 
		{
			if( objectsToChange[i] != null )
			{
				// true includes inactive children, so hidden elements are recoloured as well.
				Image[] objectsMain = objectsToChange[ i ].GetComponentsInChildren< Image >(true);
				
				foreach(Image image in objectsMain )
				{
					SetColorIgnoreAlpha( image, mainColour );
					
				}

				Text[] objectsText = objectsToChange[ i ].GetComponentsInChildren< Text >(true);
				
				foreach(Text t in objectsText )
				{
					SetColorIgnoreAlpha( t, mainColour );
					
				}

				UIGradient[] gradients = objectsToChange[ i ].GetComponentsInChildren< UIGradient >(true);

				foreach( UIGradient gradient in gradients )
				{
					Color temp = mainColour;
					// Only RGB is replaced, and each gradient keeps its own alpha. Top takes the
					// main colour and Bottom the dark colour.
					temp.a = gradient.Top.a;

					gradient.Top = temp;

					temp = darkColour;
					temp.a = gradient.Bottom.a;

					gradient.Bottom = temp;
				}
			}
		}
	}

	/// <summary>
	/// Sets the color ignore alpha.
	/// </summary>
	/// <param name="image">Image.</param>
	/// <param name="color">Color.</param>
	public static void SetColorIgnoreAlpha( Image image, Color color )
	{
		Color c = color;
		// For example, white applied over an existing alpha of 0.5 gives (1, 1, 1, 0.5).
		c.a = image.color.a;
		image.color = c;
	}
	
	/// <summary>
	/// Sets the color ignore alpha.
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="color">Color.</param>
	public static void SetColorIgnoreAlpha( Text text, Color color )
	{
		Color c = color;
		c.a = text.color.a;
		text.color = c;
	}

    /// <summary>
    /// Converts the cost type.
    /// </summary>
    /// <param name="powerUpItem">Power up item.</param>
    public static PurchaseManager.Currency ConvertCostType( PowerUpData powerUpItem )
    {
        // Defaults to Token. Any other cost type, such as None, logs a warning and still returns
        // Token.
        PurchaseManager.Currency currency = PurchaseManager.Currency.Token;
       
        if( powerUpItem.GetUpgradeCostType () == CostType.Coin )
        {
            currency = PurchaseManager.Currency.Soft;
        }
        else if( powerUpItem.GetUpgradeCostType () == CostType.Premium )
        {
            currency = PurchaseManager.Currency.Hard;
        }
        else if( powerUpItem.GetUpgradeCostType () == CostType.Token )
        {
            currency = PurchaseManager.Currency.Token;
        }
        else
        {
            Debug.LogWarning( "Doesn't unlock this way" );
        }

        return currency;
    }

    /// <summary>
    /// Determines whether this instance can afford the powerUpItem.
    /// </summary>
    /// <returns><c>true</c> if this instance can afford item; otherwise, <c>false</c>.</returns>
    /// <param name="powerUpItem">Power up item.</param>
    public static bool CanAffordItem( PowerUpData powerUpItem )
    { 
        if( powerUpItem == null )
        {
            return false;
        }

        // At max level there is no further upgrade to buy.
        if (powerUpItem.AtMaxLevel) 
        {
            return false;
        }

        PurchaseManager.Currency currency = ConvertCostType( powerUpItem );

        return PurchaseManager.Instance.CanAffordItem( powerUpItem.GetUpgradeCost(), currency );    
    }

    /// <summary>
    /// Purchases the item.
    /// </summary>
    /// <param name="powerUpItem">Power up item.</param>
    public static void PurchaseItem( PowerUpData powerUpItem, PurchaseManager.PurchaseCompleteHandler handler )
    {
        // powerUpItem must be non-null. At max level this returns without calling the handler.
        if (powerUpItem.AtMaxLevel) 
        {
            return;
        }

        PurchaseManager.Currency currency = PowerUpUtilities.ConvertCostType( powerUpItem );

        PurchaseManager.Instance.PurchaseItem( powerUpItem.GetUpgradeCost(), currency, handler );
    }

}
