using UnityEngine;
using UnityEngine.Assertions;

public class CurrencyIcons : MonoBehaviour
{
    public Sprite Coin = null;
    public Sprite Premium = null;
    public Sprite Token = null;
}
