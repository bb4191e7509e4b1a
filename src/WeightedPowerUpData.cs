using System;
using UnityEngine;

[Serializable]
public class WeightedPowerUpData
{
    public PowerUpData PowerUpData;

    [SerializeField]
    private float m_weighting = 1f;

    public float Weighting
    {
        get { return m_weighting; }
        set { m_weighting = value; }
    }
}
