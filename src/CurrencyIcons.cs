/*
 * Holds the per-currency sprites that CurrencyIcon assigns for both reward and cost types.
 */
using UnityEngine;

public class CurrencyIcons : MonoBehaviour
{
    public Sprite Coin = null;
    public Sprite Premium = null;
    public Sprite Token = null;
}
