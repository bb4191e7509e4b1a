/*
 * At start, hides the cinematic bars, prepares the power-up shuffle bag and animates the boost
 * bars in. Either scene reference may be left empty, and it is then skipped.
 */
using UnityEngine;
using MelriLor.Core;

public class SceneDevInitialiser : MonoBehaviour
{
    public GameObject m_cinematicBars;
    public BoostBars m_boostBars;

	// Use this for initialization
	void Start ()
    {
        if (m_cinematicBars != null)
        {
            m_cinematicBars.SetActive(false);
        }

        PowerUpDatabase.Instance.InitialiseShuffleBag();
        
        if (m_boostBars != null)
        {
            m_boostBars.AnimateIn();
        }
    }
}
