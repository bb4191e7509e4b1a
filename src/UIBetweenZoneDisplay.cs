using UnityEngine;
using UnityEngine.UI;

// Announces the next zone when the ship passes the end of a section.
public class UIBetweenZoneDisplay : MonoBehaviour
{
    [SerializeField]
    private Text m_sectionText;
    [SerializeField]
    private Text m_titleText;
    [SerializeField]
    private Text m_subtitleText;

    public void Play(int section, string title, string subtitle)
    {
        gameObject.SetActive(true);

        m_sectionText.text = section.ToString();
        m_titleText.text = title;
        m_subtitleText.text = subtitle;

        Animator animator = GetComponent<Animator>();
        if (animator != null)
        {
            animator.SetTrigger("Play");
        }
    }

    public void Stop()
    {
        gameObject.SetActive(false);
    }
}
