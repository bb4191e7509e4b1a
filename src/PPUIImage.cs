using UnityEngine.UI;

// A UI image drawn with a post-processing material (fill and shear parameters set by its users).
public class PPUIImage : Image
{
}
