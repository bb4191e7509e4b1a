using UnityEngine;

public class Translator : MonoBehaviour
{
    [SerializeField]
    private Vector3 m_translationPerSecond = Vector3.zero;

    /// <summary>
    /// Get/Set the translation amount per second.
    /// </summary>
    public Vector3 TranslationPerSecond
    {
        get
        {
            return m_translationPerSecond;
        }

        set
        {
            m_translationPerSecond = value;
        }
    }

    /// <summary>
    /// Called every fixed update.
    /// </summary>
    void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed timestep, so this moves per second in
        // local space.
        transform.Translate(m_translationPerSecond * Time.deltaTime);
    }
}
