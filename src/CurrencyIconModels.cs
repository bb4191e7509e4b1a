using UnityEngine;
using UnityEngine.Assertions;

public class CurrencyIconModels : MonoBehaviour
{
    public GameObject Coin = null;
    public GameObject Premium = null;
    public GameObject Token = null;
}
