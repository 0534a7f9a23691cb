using UnityEngine;

[ExecuteInEditMode]
public class PatchTerrainControllerEditor : MonoBehaviour
{
    public AnimationCurve smooth;
    private Vector2 currentCurveVector;
    private float curveX, curveY;
    private int state = 0;
    private float t;
    private float shaderX, shaderY;
    public Vector4 offset = new Vector4(0.1f, 0.1f, 0, 0);

    public float Smoothness = 20; //Higher lower the wave amplitude
    public float Amplification = 15; // How amplitude the noise will be,
    public float speed = 0.5f;
    private Transform camHead;
    private float MaxX = 0.3f;
    private float MaxY = 0.3f;


    // Start is called before the first frame update
    void Start()
    {
        setShaderVariables();
    }

    void Update()
    {
        setShaderVariables();
    }
    void setShaderVariables()
    {
        Shader.SetGlobalVector("_TrOffset", offset);
        Shader.SetGlobalFloat("_TrSmooth", Smoothness);
        Shader.SetGlobalFloat("_TrAmp", Amplification);
    }
}
