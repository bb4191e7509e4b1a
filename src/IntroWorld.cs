/*
 * Moves each ground tile backwards at m_wrapSpeed units per second and jumps any tile behind z
 * -6000 forward by 8000, so a tile reaching -6001 reappears at 1999.
 */
using UnityEngine;
using System.Collections.Generic;

public class IntroWorld : MonoBehaviour
{
    [SerializeField]
    List<Transform> m_groundTiles = null;

    [SerializeField]
    float m_wrapSpeed = 100f;
    
    void Update()
    {
        for(int i = 0; i < m_groundTiles.Count; i++)
        {
            m_groundTiles[i].Translate(Vector3.back * m_wrapSpeed * Time.deltaTime);

            if(m_groundTiles[i].position.z < -6000f)
            {
                m_groundTiles[i].Translate(Vector3.forward * 8000f);
            }
        }
    }
}
