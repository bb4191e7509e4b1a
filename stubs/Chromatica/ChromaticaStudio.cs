// Stands in for Chromatica's ChromaticaStudio colour-grading component: keeps its settings.
using UnityEngine;

public class ChromaticaStudio : MonoBehaviour
{
	public bool shaderRequiresManualsRGB;
}
