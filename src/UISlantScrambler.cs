using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Doesn't actually slant on it's own, but assigns a shear shader material and feeds it the slant matrix
/// </summary>
[AddComponentMenu("UI/Effects/SlantScrambler")]
public class UISlantScrambler : MonoBehaviour
{
    [SerializeField]
    private bool m_slantFromBottom;
    [SerializeField]
    private float m_slant = 3f;

    private Material m_material;

    public float GetSlant()
    {
        return m_slant;
    }

    private void OnEnable()
    {
        Image uiElement = GetComponent<Image>();
        if (uiElement == null)
        {
            return;
        }

        // Created once and reused, so re-enabling doesn't allocate another material.
        if (m_material == null)
            m_material = new Material(Shader.Find("Custom/UI/UIAlphaBlendShear"));
        uiElement.material = m_material;
    }

    public void SetSlant(float new_slant, bool from_bottom)
    {
        m_slant = new_slant;
        m_slantFromBottom = from_bottom;
    }

    public void SetSlant(float new_slant)
    {
        m_slant = new_slant;
    }

    public void Update()
    {
        float slant = m_slant;
        // From-bottom negates the shear, so the slant runs the other way.
        if (m_slantFromBottom)
            slant = -slant;

        // Create a Shear in WS
        Matrix4x4 matShearWS = new Matrix4x4();
        matShearWS.SetColumn(0, new Vector4(1, 0, 0, 0)); // Column : X
        // Gives x' = x + slant·y; points at y = 0 stay put, and with slant 3 a point at y = 10
        // moves by 30.
        matShearWS.SetColumn(1, new Vector4(slant, 1, 0, 0)); // Column : Y
        matShearWS.SetColumn(2, new Vector4(0, 0, 1, 0)); // Column : Z
        matShearWS.SetColumn(3, new Vector4(0, 0, 0, 1)); // Column : W

        // Convert shearing matrix to Object Space
        Matrix4x4 normalMatrix = transform.localToWorldMatrix.inverse;
        // Rebuilt every frame, so the matrix tracks the transform's current position, rotation and
        // scale.
        matShearWS = transform.localToWorldMatrix *
                                            (matShearWS * normalMatrix);
        // A PPUIImage material takes precedence; otherwise the plain Image's material receives the
        // matrix.
        PPUIImage uiElement = GetComponent<PPUIImage>();
        if (uiElement != null)
        {
            uiElement.material.SetMatrix("_ShearWS", matShearWS);
        }
        else
        {
            Image image = GetComponent<Image>();
            image.material.SetMatrix("_ShearWS", matShearWS);
        }
    }
}
