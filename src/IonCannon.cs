/*
 * Shows the cannon object and plays its animation stretched to last the given duration; stopping
 * hides the object and stops the animation.
 */
using UnityEngine;

public class IonCannon : MonoBehaviour
{
    Animation m_animation;

    Animation Animation
    {
        get
        {
            if(m_animation == null)
            {
                m_animation = GetComponent<Animation>();
            }
            return m_animation;
        }
    }

    public void StartShooting(float duration)
    {
        gameObject.SetActive(true);
        // Speed is clip length over duration, so a 2-second clip asked to last 4 seconds plays at
        // 0.5.
        Animation["ion_cannon_anim"].speed = Animation.clip.length / duration;
        Animation.Play("ion_cannon_anim");
    }

    public void StopShooting()
    {
        gameObject.SetActive(false);
        Animation.Stop();
    }

}
