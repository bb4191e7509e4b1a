/*
 * At start, builds a pool of randomly cropped copies of the mask Image's sprite, then switches the
 * image, its Mask and every child UISlantScrambler off. While the effect flag is set, each frame
 * swaps in a random crop and pushes one shared random slant to all the child slants. Disable turns
 * the image, mask and slants off and zeroes their slant.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;

public class UIMaskScrambler : MonoBehaviour
{
    //amount to change mask texture
    [SerializeField]
    private float m_maxSpritePixelOffsetX = 0.3f;

    [SerializeField]
    private float m_maxSpritePixelOffsetY = 0.3f;

    //amount to change slip angle (angle of cutoff)
    [SerializeField]
    public float m_maxSlant = 0.01f;
    
    [SerializeField]
    private int m_numSpriteFrames = 10;

    Image mask_image;
    Mask mask_object;
    List<Sprite> sprites;
    UISlantScrambler[] slants;
    bool m_effectActive = false;

    void Start ()
    {
        mask_image = GetComponent<Image>();
        mask_object = GetComponent<Mask>();

        sprites = new List<Sprite>();
        slants = GetComponentsInChildren<UISlantScrambler>(gameObject);
        
        Texture2D tex = mask_image.mainTexture as Texture2D;
        for(int i = 0; i < m_numSpriteFrames; i++) 
		{
			Rect rect = mask_image.sprite.rect;
			// The pivot is converted from pixels to a 0–1 fraction of the uncropped rect, the
			// normalised form Sprite.Create takes, before the rect is cropped.
			Vector2 piv = new Vector2(mask_image.sprite.pivot.x / rect.width, mask_image.sprite.pivot.y / rect.height);
            float originalWidth = mask_image.sprite.rect.xMax - mask_image.sprite.rect.xMin;
   			// xMin is drawn from 0 up to the offset fraction of the width, and xMax from (1 -
   			// fraction) of the width up to the original xMax. For example, width 100 with 0.3
   			// gives xMin in [0,30] and xMax in [70,100]. Height is cropped the same way.
   			rect.xMin =  Random.Range(0.0f, originalWidth * m_maxSpritePixelOffsetX);
            rect.xMax =  Random.Range(originalWidth * (1.0f - m_maxSpritePixelOffsetX), rect.xMax);
            float originalHeight = mask_image.sprite.rect.yMax - mask_image.sprite.rect.yMin;
            rect.yMin =  Random.Range(0.0f, originalHeight * m_maxSpritePixelOffsetY);
            rect.yMax =  Random.Range(originalHeight * (1.0f - m_maxSpritePixelOffsetY), rect.yMax);
    	    
            Sprite sp = Sprite.Create(tex, rect, piv);
			sprites.Add( sp );
		}
        Disable();
	}

    /// <summary>
    /// Unity also calls Reset in the editor when the component is added or reset, so this can run
    /// before Start.
    /// </summary>
    public void Reset()
    {
        Disable();
    }

    public void Enable()
    {
    }

    public void Disable()
    {
        // When Disable is reached before Start, calling Start here caches the components and
        // builds the sprite pool first. Start itself ends by calling Disable, which then finds
        // mask_image already set.
        if (mask_image == null)
            Start();

        m_effectActive = false;
        mask_image.enabled = false;
        mask_object.enabled = false;

        foreach (UISlantScrambler slant in slants)
        {
            slant.SetSlant(0.0f);
            slant.enabled = false;
        }
    }

    void Update ()
    {
        if (!m_effectActive)
            return;

        // One crop and one slant value are picked per frame and shared by all slants.
        // Random.Range(0, 2) excludes its int upper bound, so the orientation is a coin flip.
        mask_image.sprite = sprites[ Random.Range(0, sprites.Count) ];
        float localSlant = Random.Range(-m_maxSlant, m_maxSlant);
        bool orientation = Random.Range(0, 2) == 0;

        foreach (UISlantScrambler slant in slants)
        {
            // Children with a negative x scale are mirrored, so they get the slant negated.
            float flip = slant.transform.localScale.x > 0.0f ? 1.0f : -1.0f;
            slant.SetSlant(localSlant * flip , orientation);
        }
    }
}
