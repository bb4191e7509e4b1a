/*
 * Keeps two fixed pools of lightning line effects, a normal set and a supercharged set, and
 * switches a whole pool on or off at once. Awake fills each pool with the original line set in the
 * inspector plus clones of it until the configured bolt count is reached, then initialises and
 * hides every line. Enable shows only the pool chosen by its flag, and Disable hides both pools.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoostChargeEffect : MonoBehaviour 
{
	[SerializeField]
	private LightningLineEffect m_lineEffectOriginal;
    [SerializeField]
    private LightningLineEffect m_superChargeLineEffectOriginal;

	private List<LightningLineEffect> m_linePool;
    private List<LightningLineEffect> m_superChargelinePool;

	[SerializeField]
	private Ship.Direction m_direction = Ship.Direction.Forward;
	[SerializeField]
	private int m_boltCount = 3;
    [SerializeField]
    private int m_superChargeBoltCount = 5;
    [SerializeField]
	private float m_durationBetweenLines = 0.25f;

	private void Awake()
	{
		CreatePoolOfLines();
	}

	/// <summary>
	/// The original counts as the first entry, so a bolt count of 3 gives the original plus 2
	/// clones, and a count of 1 or less adds no clones.
	/// </summary>
	private void CreatePoolOfLines()
	{
		m_linePool = new List<LightningLineEffect>(m_boltCount);
        m_superChargelinePool = new List<LightningLineEffect>(m_superChargeBoltCount);

        m_linePool.Add(m_lineEffectOriginal);
		while (m_linePool.Count < m_boltCount)
		{
			GameObject lineEffectObject = Object.Instantiate<GameObject>(m_lineEffectOriginal.gameObject);
			// Each clone is parented here and given the original's local position, so all lines
			// start at the same spot relative to this object.
			lineEffectObject.transform.parent = transform;
			lineEffectObject.transform.localPosition = m_lineEffectOriginal.transform.localPosition;
			LightningLineEffect lineEffect = lineEffectObject.GetComponent<LightningLineEffect>();
			m_linePool.Add(lineEffect);
		}

        m_superChargelinePool.Add(m_superChargeLineEffectOriginal);
        while (m_superChargelinePool.Count < m_superChargeBoltCount)
        {
            GameObject lineEffectObject = Object.Instantiate<GameObject>(m_superChargeLineEffectOriginal.gameObject);
            lineEffectObject.transform.parent = transform;
            lineEffectObject.transform.localPosition = m_superChargeLineEffectOriginal.transform.localPosition;
            LightningLineEffect lineEffect = lineEffectObject.GetComponent<LightningLineEffect>();
            m_superChargelinePool.Add(lineEffect);
        }

        // Every pooled line, the original included, is initialised once here and starts hidden.
        foreach (LightningLineEffect line in m_linePool)
		{
			line.Initialise();
			line.gameObject.SetActive(false);
		}

        foreach (LightningLineEffect line in m_superChargelinePool)
        {
            line.Initialise();
            line.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Activates only the chosen pool and leaves the other as it is, so switching between normal
	/// and supercharged lines needs a Disable call first.
	/// </summary>
	public void Enable(bool superCharge)
	{

        if (superCharge)
        {
            foreach (LightningLineEffect line in m_superChargelinePool)
            {
                line.gameObject.SetActive(true);
            }

        }
        else
        {
            foreach (LightningLineEffect line in m_linePool)
            {
                line.gameObject.SetActive(true);
            }

        }
	}

	public void Disable()
	{
        // The pools stay null until Awake has run, so these checks let Disable be called before
        // then without failing.
        if (m_linePool != null)
        {
            foreach (LightningLineEffect line in m_linePool)
            {
                line.gameObject.SetActive(false);
            }
        }


        if (m_superChargelinePool != null)
        {
            foreach (LightningLineEffect line in m_superChargelinePool)
            {
                line.gameObject.SetActive(false);
            }
        }
	}
}
