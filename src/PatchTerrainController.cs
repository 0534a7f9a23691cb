/*
 * Drives a global bend of the terrain. A small state machine moves offset toward random targets,
 * and each frame offset, Smoothness and Amplification are pushed to global shader properties.
 * getPosition and getAngle apply the same sine displacement on the CPU so objects can follow the
 * bent surface. Updates stop while the game is paused or the player's speed multiplier is zero.
 */
using System;
using UnityEngine;


public class PatchTerrainController : MonoBehaviour
{
    public AnimationCurve smooth;
    private Vector2 currentCurveVector;
    private float curveX, curveY;
    private int state = 0;
    private float t;
    private float shaderX, shaderY;
    public Vector4 offset= new Vector4(0.1f,0.1f,0,0);
    
    public float Smoothness = 20; //Higher lower the wave amplitude
    public float Amplification = 15; // How amplitude the noise will be,
    public float speed = 0.5f;
    private Transform camHead;
    private MusicVisualizer musicVisualizer;
    private float MaxX = 0.3f;
    private float MaxY = 0.3f;
    private Controller controller;
    private PlayerController playerController;

    // Start is called before the first frame update
    void Start()
    {
        musicVisualizer = GameObject.Find("Player").GetComponent<MusicVisualizer>();
        controller = GameObject.Find("Controller").GetComponent<Controller>();
        playerController= GameObject.Find("Player").GetComponent<PlayerController>();
        setShaderVariables();
    }

    public void setOffset(float x, float y)
    {
        offset.x = x;
        offset.y = y;
    }


    private float xlearp, ylearp;
    // Update is called once per frame
    void Update()
    {
        if(controller.gamePaused || playerController.speedMul == 0)
        {
            return;
            
        }
        // State 0 picks a target within 0.3 either way on each axis; state 10 blends toward it
        // along the smooth curve as t goes from 0 to 1; state 20 holds until t reaches 4. With
        // speed 0.5 that is 2 seconds of blending and 6 of holding.
        if (state == 0)
        {
            curveX = UnityEngine.Random.Range(-MaxX, MaxX);
            curveY = UnityEngine.Random.Range(-MaxY, MaxY);
            t = 0;
            xlearp = offset.x;
            ylearp = offset.y;
            currentCurveVector.x = xlearp;
            currentCurveVector.y = ylearp;
            state = 10;
        }
        else if (state == 10)
        {
            t += Time.deltaTime*speed;

            xlearp = Mathf.Lerp(currentCurveVector.x, curveX, smooth.Evaluate(t));
            ylearp = Mathf.Lerp(currentCurveVector.y, curveY, smooth.Evaluate(t));
            
            offset.x = xlearp;
            offset.y = ylearp;

            if (t >= 1)
            {
                state = 20;
                offset.x = xlearp;
                offset.y = ylearp;
            }
        }
        else if (state == 20)
        {
            t += Time.deltaTime * speed;

            if (t >= 4)
            {
                state = 0;
            }
        }

        setShaderVariables();
    }
    // This will return angles
    public Vector3 getAngle(Vector3 Pos)
    {
        // Samples the displaced curve 0.1 units either side of Pos.z and returns the pitch and yaw
        // of the chord between the samples in radians (1.57 is about a quarter turn), with no
        // roll.
        Vector4 one = new Vector4(0, 0, Pos.z + 0.1f, 0);
        Vector4 zero = new Vector4(0, 0, Pos.z - 0.1f, 0);

        var t = zero.z / Smoothness;
        zero += ((offset * Mathf.Sin(t)) * Amplification);
        t = one.z / Smoothness;
        one += ((offset * Mathf.Sin(t)) * Amplification);
        Vector4 vec = Vector4.Normalize(one - zero);
        
        return new Vector3(-(Mathf.Atan2(vec.y, vec.z)), 1.57f - (Mathf.Atan2(vec.z, vec.x)), (0));
    }

    public Vector3 getPosition(Vector3 Pos)
    {
        // Displacement is offset times sin(z / Smoothness) times Amplification. Example: with the
        // defaults, z 0 gives no shift, and z near 31.4 shifts x and y by about 1.5 each.
        var t = Pos.z / Smoothness;
        Vector3 v = (Vector3)(offset * Mathf.Sin(t)) * Amplification;

        v += Pos;
        return v;
    }
    public Vector3 getPositionZero(Vector3 Pos)
    {
        // Same displacement as getPosition, without adding Pos.
        var t = Pos.z / Smoothness;
        Vector3 v = (Vector3)(offset * Mathf.Sin(t)) * Amplification;
        return v;
    }


    void setShaderVariables()
    {
        Shader.SetGlobalVector("_TrOffset", offset);
        Shader.SetGlobalFloat("_TrSmooth", Smoothness);
        Shader.SetGlobalFloat("_TrAmp", Amplification);
    }
}
