/*
 * Bends the scene by easing two global shader offsets toward random targets. State 0 picks a
 * target. State 10 moves from the last offset reached to that target over 1/speed seconds, and the
 * sky gets a third of the offset.
 */
using UnityEngine;

public class CurveController : MonoBehaviour {

	public float speed=0.5f;
	public AnimationCurve smooth;
	
	private Vector2 currentCurveVector;
	
	private float curveX;
	
	private float curveY;
	
	private int state=0;
	
	private float t;
	
	private float camPanx=0f;
	
	private float camPany=0f;
	
	private Transform camHead;
	void Start () {
		
		
		
		curveX=UnityEngine.Random.Range(-45,45);
		curveY=UnityEngine.Random.Range(-7,7);
		
	}
	
	// Update is called once per frame
	void Update () {
		if(state==0){
			// The integer overload excludes the upper bound, so targets run from -45 to 44 and
			// from -7 to 6.
			curveX=UnityEngine.Random.Range(-45,45);
			curveY=UnityEngine.Random.Range(-7,7);
			t=0;
			state=10;
		}else if(state==10){
			// With speed 0.5, t reaches 1 after about two seconds.
			t+=Time.deltaTime*speed;
			float px=Mathf.Lerp(currentCurveVector.x,curveX,t);
			float py=Mathf.Lerp(currentCurveVector.y,curveY,t);
			Shader.SetGlobalVector("_QOffset",new Vector4 (px,py,0,0));
			Shader.SetGlobalVector("_SkyOffset",new Vector4 (px/3,py/3,0,0));
			
			
			camPanx=Mathf.Lerp(currentCurveVector.x,curveX/2, t);
			camPany=Mathf.Clamp(camPany,-15,20	);
			
			
			
			// Keeping the end values makes the next cycle start where this one stopped, so there
			// is no jump.
			if(t>=1){
				state=0;
				currentCurveVector.x=px;
				currentCurveVector.y=py;
			}
			
		}else if(state==20){
			
		}
		
	}
}
