/** Implementatie van Frostbite Scattering Paper in Unity **/

using UnityEngine;

/// <summary>
/// Runs in the editor too, so the shader globals below update without entering play mode.
/// </summary>
[@ExecuteInEditMode]
public class FRScattering : MonoBehaviour {

    public float m_fInscatteringMultiplier = 1.0f;
    public float m_fExtinctionMultiplier = 1.0f;
    public float m_betaRayMultiplier = 0.2f;

    public float m_betaMieMultiplier = 1.0f;

    public Vector4 m_vBetaRay;
    private Vector4 m_vBetaDashRay;

    public Vector4 m_vBetaMie;
    private Vector4 m_vBetaDashMie;

    public float m_fHGg = 0.8f;

    public float m_distanceScale = 1.0f;

    public float m_fIntensity = 1.0f;

    public int m_Turbidity = 2; //This value ranges from 1 to 10, 10 is the least sunny turbidity and 1 the most sunny

    private Vector4 m_Attenuation;

    public TOD_Sky m_TOD_Sky;

    public float angle;

    public Color m_SunColour;

	// Use this for initialization
	void Start () {
	
	}

    void OnEnable()
    {
        //Cache some components

        if (m_TOD_Sky == null)
            m_TOD_Sky = FindObjectOfType(typeof(TOD_Sky)) as TOD_Sky;        
    }

    public void OnUpdateSettings()
    {
        // Re-runs the lookup so a sky added after this component was enabled is still picked up.
        OnEnable();

        if (this.enabled)
        {
            // The keywords are always set as a pair, so exactly one of SCATTERING_ON and
            // SCATTERING_OFF is active.
            Shader.EnableKeyword("SCATTERING_ON");
            Shader.DisableKeyword("SCATTERING_OFF");
        }
        else
        {
            Shader.EnableKeyword("SCATTERING_OFF");
            Shader.DisableKeyword("SCATTERING_ON");
        }
    }

    // Update is called once per frame
    void Update () {

        // With no sky found, nothing is pushed and the shader globals keep whatever values they
        // last had.
        if (m_TOD_Sky != null)
        {
            CalculateScatteringConstants();
            // SunZenith is in degrees, and the attenuation maths works in radians.
            CalculateSunAttenuation(Mathf.Deg2Rad * m_TOD_Sky.SunZenith, m_Turbidity);
            angle = m_TOD_Sky.SunZenith;
            SetConstants();
        }
     
	}

    void SetConstants()
    {
        //Calculate some common values 
        Vector3 FR_BetaRay = m_vBetaRay * m_betaRayMultiplier;
        // Assigning a Vector4 to a Vector3 drops w, so only the RGB terms reach the shader.
        Vector3 FR_BetaDashRay = m_vBetaDashRay * m_betaRayMultiplier;

        Vector3 FR_BetaMie = m_vBetaMie * m_betaMieMultiplier;
        Vector3 FR_BetaDashMie = m_vBetaDashMie * m_betaMieMultiplier;


        Vector3 FR_BetaR_M = FR_BetaRay + FR_BetaMie;

        // Each summed beta component must be nonzero, or its reciprocal becomes infinity.
        Vector4 FR_OneOverBetaRM = new Vector4(1.0f / FR_BetaR_M[0], 1.0f / FR_BetaR_M[1], 1.0f / FR_BetaR_M[2], 0);


        float g = m_fHGg;
        // Precomputed phase terms (1 - g², 1 + g, 2g, g); with g = 0.8 this is (0.36, 1.8, 1.6,
        // 0.8).
        Vector4 FR_g = new Vector4(1f - g * g, 1f + g, 2f * g, g);

        Vector4 FR_Values;

        // 1 / ln 2 ≈ 1.4427, so the shader can turn a natural log into log2 with a single
        // multiply.
        float fLog2 = 1.0f / Mathf.Log(2.0f);
        FR_Values = new Vector4(1.0f, fLog2, 0.5f, m_distanceScale);

        Shader.SetGlobalVector("FRBetaRay", FR_BetaRay);
        Shader.SetGlobalVector("FRBetaDashRay", FR_BetaDashRay);

        Shader.SetGlobalVector("FRBetaMie", FR_BetaMie);
        Shader.SetGlobalVector("FRBetaDashMie", FR_BetaDashMie);

        Shader.SetGlobalVector("FRBetaRM", FR_BetaR_M);
        Shader.SetGlobalVector("FROneOverBetaRM", FR_OneOverBetaRM);

        Shader.SetGlobalVector("FRg", FR_g);

        Shader.SetGlobalVector("FRValues", FR_Values);

        //Multipliers

        float extinctionMultiplier = m_fExtinctionMultiplier;
        float inscatteringMultiplier = m_fInscatteringMultiplier;
        
        Vector4 FRTermMultipliers = new Vector4(extinctionMultiplier, inscatteringMultiplier, m_betaRayMultiplier, m_betaMieMultiplier);

        Shader.SetGlobalVector("FRTermMultipliers", FRTermMultipliers);

        //Sun Attenuation

        Shader.SetGlobalVector("FRAttenuation", m_Attenuation);

    }

    //Calculate the Rayleigh and Mie scattering coefficients
    private void CalculateScatteringConstants()
    {
        // refractive index of air
        double n = 1.003;

        // molecular number density
        double N = 2.545e25;

        // depolarization factor for standard air
        double pn = 0.035;

        double pi = Mathf.PI;

        // inverse wavelengths for red, green and blue
        double[] invLambda = new double[3];
        double[] invLambdaSqd = new double[3];
        double[] invLambdaToTheFourth = new double[3];

        // Reciprocals of 650, 570 and 475 nm in metres, matching the micrometre wavelengths used
        // in CalculateSunAttenuation.
        invLambda[0] = 1.5384615384615385e+06;
        invLambda[1] = 1.7543859649122804e+06;
        invLambda[2] = 2.1052631578947366e+06;

        for (int i = 0; i < 3; i++)
        {
            invLambdaSqd[i] = invLambda[i] * invLambda[i];
            invLambdaToTheFourth[i] = invLambdaSqd[i] * invLambdaSqd[i];
        }

        // Wavelength-independent part of the Rayleigh term; each channel is later scaled by λ^-4.
        double rayleighFactor = pi * pi * (n * n - 1.0) * (n * n - 1.0) * (6.0 + 3.0 * pn) / (6.0 - 7.0 * pn) / N;

        // total Rayleigh scattering
        double betaRayCoefficient = 8.0 * rayleighFactor * pi / 3.0;
        m_vBetaRay = new Vector4((float)(betaRayCoefficient * invLambdaToTheFourth[0]), (float)(betaRayCoefficient * invLambdaToTheFourth[1]), (float)(betaRayCoefficient * invLambdaToTheFourth[2]), 1.0f);

        // angular Rayleigh scattering
        double betaDashRayCoefficient = rayleighFactor / 2.0;
        m_vBetaDashRay = new Vector4((float)(betaDashRayCoefficient * invLambdaToTheFourth[0]), (float)(betaDashRayCoefficient * invLambdaToTheFourth[1]), (float)(betaDashRayCoefficient * invLambdaToTheFourth[2]), 1.0f);

        // convert 'turbidity' to particle concentration
        double turbidity = m_Turbidity;
        // Turbidity 2 gives (13.088 - 6.51) × 1e-17 ≈ 6.58e-17. A turbidity of 0 or less makes the
        // concentration, and so every Mie term, negative.
        double concentration = (6.544f * turbidity - 6.51f) * 1e-17f;

        // angular Mie scattering
        double betaDashMieCoefficient = 0.434 * concentration * (2.0 * pi) * (2.0 * pi) * 0.5;
        // Mie terms scale with λ^-2, not λ^-4 as the Rayleigh terms do.
        m_vBetaDashMie = new Vector4((float)(betaDashMieCoefficient * invLambdaSqd[0]), (float)(betaDashMieCoefficient * invLambdaSqd[1]), (float)(betaDashMieCoefficient * invLambdaSqd[2]), 1.0f);

        // total Mie scattering
        double[] dashMie = new double[] { 0.685f, 0.679f, 0.670f };
        double betaMieFactor = 0.434 * concentration * pi * (2.0 * pi) * (2.0 * pi);

        Vector4 mieK = new Vector4((float)(dashMie[0] * invLambdaSqd[0]), (float)(dashMie[1] * invLambdaSqd[1]), (float)(dashMie[2] * invLambdaSqd[2]), 1.0f);

        m_vBetaMie = (float)betaMieFactor * mieK;
    }

    //It's annoying that this needs to be here and separated from the sky atmosphere calculations, but there isn't really another nice way to do it cleanly...
    //Values calculated here are needed in:
    //Surface shader for direct lighting, calculated per object, so needs to be accessible from shader
    //Cirrus clouds
    //Any particle effects?
    private void CalculateSunAttenuation(float fTheta, int nTurbidity=2)
    {
        // Clamping to the horizon keeps the cosine non-negative and the Pow base at least 3.885.
        fTheta = Mathf.Min(fTheta, Mathf.PI * 0.5f);
        // Aerosol factor, linear in turbidity: 2 gives about 0.0463, 10 about 0.415.
        float m = 0.04608365822050f * nTurbidity- 0.04586025928522f;
        float tauR, tauA;
        float[] attenuation = new float[3];
        // Relative air mass: about 1.0 with the sun overhead, rising to about 36.5 at the horizon
        // (0.15 × 3.885^-1.253 ≈ 0.0274).
        float k = 1.0f / (Mathf.Cos(fTheta) + 0.15f * Mathf.Pow(93.885f - (fTheta / (Mathf.PI)) * 180.0f, -1.253f));

        int i;

        float[] lambda = new float[3]; // red, green, blue

        // Correct to gamma space as we are using gamma white scale
        lambda[0] = 0.650f;
        lambda[1] = 0.570f;
        lambda[2] = 0.475f;

        for (i = 0; i < 3; i++)
        {
            // Rayleigh scattering
            // Technically this constant should be there: 
            // (8.0 * pow(3.141592653589793, 3.0) * pow(pow(n, 2.0) - 1.0, 2.0) * (6.0 + 3.0 * pn)) / (3.0 * N * pow(lambda, 4.0) * (6.0 - 7.0 * pn)), 
            // but here we precalculate it and divide by it:
            tauR = Mathf.Exp(-k * 0.008735f * Mathf.Pow(lambda[i], -4.08f));

            // Mie Scattering
            float beta = 1.3f;
            tauA = Mathf.Exp(-k * m * Mathf.Pow(lambda[i], -beta));

            attenuation[i] = tauR * tauA;

            // In linear colour space each channel is raised to 1/2.2; for example, 0.5 becomes
            // about 0.73.
            if (QualitySettings.activeColorSpace == ColorSpace.Linear) //0 = gamma, 1 = linear
            {
                attenuation[i] = Mathf.Pow(attenuation[i], 1 / 2.2f);
            }
        }

        // w carries the intensity multiplier, not an attenuation value.
        m_Attenuation = new Vector4(attenuation[0], attenuation[1], attenuation[2], m_fIntensity);

        // Exposes the same RGB as a colour with alpha 1.
        m_SunColour = new Color(m_Attenuation.x, m_Attenuation.y, m_Attenuation.z, 1.0f);
    }
}
