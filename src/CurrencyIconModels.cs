/*
 * Holds the per-currency model prefabs that CurrencyIconModel spawns; a null entry spawns nothing.
 */
using UnityEngine;

public class CurrencyIconModels : MonoBehaviour
{
    public GameObject Coin = null;
    public GameObject Premium = null;
    public GameObject Token = null;
}
