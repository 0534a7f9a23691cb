/*
 * Plain class, not a MonoBehaviour, that lets its owner drag a Transform vertically or
 * horizontally with the mouse; the owner calls it once per frame from Update. A press that
 * raycasts onto the click area starts a drag. While dragging, the target follows the mouse
 * converted to local units and is clamped with extra padding, and on release a fling adds forty
 * times the last frame's movement. When not dragging, the target is clamped to the bounds and the
 * Transform eases toward it. The auto variant also drifts the target upward until the first mouse
 * press.
 */
using UnityEngine;

public class ScrollActions{

	private Transform scrollClickArea;
	private Transform ScrollGO;
	private Camera cam;
	/// <summary>
	/// Converts screen pixels to local units: the orthographic view's world height over screen
	/// height, divided by the parent's vertical scale. For example, size 5 on 1000 pixels at scale
	/// 1 gives 0.01 per pixel.
	/// </summary>
	private float fector;
	private bool MouseClicked = false;
	private float mouseStart;
	private float startGroupPos;
    private float wantedPos;
    /// <summary>
    /// Target from the previous dragging frame, used to measure speed for the release fling.
    /// </summary>
    private float PrivousWantedPos;

    /// <summary>
    /// Overshoot allowed past the bounds during a drag; once released, the target is clamped back.
    /// </summary>
    private float padVal = 0.2f;
	
	private bool MouseClickedX = false;
	private float mouseStartX;
	private float startGroupPosX;
    private float wantedPosX;

    /// <summary>
    /// Cleared by the first mouse press anywhere, even off the click area, which ends the slow
    /// initial easing or the auto-drift.
    /// </summary>
    private bool FirstAutoScrol = true;

  public ScrollActions (Transform ClickArea, Transform transformToScroll, Camera Cam,float startingPos, float ScrollPading =0.0f){
		ScrollGO=transformToScroll;
		scrollClickArea=ClickArea;
		cam = Cam;
        padVal = ScrollPading;
		// Computed once here, so later changes to resolution, camera size or parent scale are not
		// picked up.
		fector = cam.orthographicSize * 2.0f / Screen.height / transformToScroll.parent.lossyScale.y;
		wantedPos = startingPos;
	}

    public void setStartingPos(float startingPos)
    {
        // Sets the Transform as well as the target, so the content jumps there without easing.
        Vector3 temp = ScrollGO.localPosition;
        wantedPos = startingPos;
        temp.y = startingPos;
        ScrollGO.localPosition = temp;
    }

	public void HorizontalScroll(float min, float max){
        ScrollX (min, max);
	}

	public void VerticalScroll(float min, float max){
        ScrollY (min , max);
	}
    public void VerticalAutoScroll(float min, float max)
    {
        ScrollYAuto(min, max);
    }

    public void BothScroll(Rect area){
		ScrollX (area.xMin,area.xMax);
		ScrollY (area.yMin,area.yMax);
	}


	private void ScrollY(float min, float max){
		Vector3 pos = ScrollGO.localPosition;
        float value = 0;
		if (Input.GetMouseButtonDown(0))
        {
            FirstAutoScrol = false;
			if(isClicked(scrollClickArea)){
				MouseClicked=true;
				mouseStart=Input.mousePosition.y;
				startGroupPos=pos.y;
			}
		}

		if(MouseClicked){
		    // Dragging down lowers mousePosition.y, which makes offSet positive and moves the
		    // target down; a 100-pixel drag at 0.01 per pixel shifts it 1 unit.
		    float offSet = mouseStart - Input.mousePosition.y;
            wantedPos = startGroupPos - offSet * fector;
            // Bounds may come in either order, and this branch passes the lower one to Clamp as
            // its minimum.
            if (min < max)
                wantedPos = Mathf.Clamp(wantedPos, min - padVal,max+ padVal);
            else
                wantedPos = Mathf.Clamp(wantedPos, max - padVal, min + padVal);
			// The fast easing rate of 25 per second makes the content track the pointer closely.
			pos.y = Mathf.Lerp(pos.y, wantedPos, Time.deltaTime * 25);

            // value is this frame's change in target; on release it is multiplied by 40, so 0.02
            // per frame becomes a 0.8 fling, which the next frame clamps into the bounds.
            value = wantedPos - PrivousWantedPos;
            PrivousWantedPos = wantedPos;
            if (Input.GetMouseButtonUp(0))
            {
                wantedPos = wantedPos + value * 40;
                MouseClicked = false;
            }
        }
        else
        {
            if(min < max)
                wantedPos = Mathf.Clamp(wantedPos, min,max);
            else
                wantedPos = Mathf.Clamp(wantedPos, max, min);
            // Before any press the easing rate is 1 per second; after it, the rate is 6.
            if (FirstAutoScrol)
                pos.y = Mathf.Lerp(pos.y, wantedPos, Time.deltaTime * 1);
            else
                pos.y = Mathf.Lerp(pos.y, wantedPos, Time.deltaTime * 6);
        }
	    ScrollGO.localPosition = pos;
	}


    private void ScrollYAuto(float min, float max)
    {
        Vector3 pos = ScrollGO.localPosition;
        float value = 0;
        if (Input.GetMouseButtonDown(0))
        {
            FirstAutoScrol = false;
            if (isClicked(scrollClickArea))
            {
                MouseClicked = true;
                mouseStart = Input.mousePosition.y;
                startGroupPos = pos.y;
            }
        }

        if (MouseClicked)
        {
            float offSet = mouseStart - Input.mousePosition.y;
            wantedPos = startGroupPos - offSet * fector;
            if (min < max)
                wantedPos = Mathf.Clamp(wantedPos, min -padVal, max +padVal);
            else
                wantedPos = Mathf.Clamp(wantedPos, max-padVal, min+padVal);
            pos.y = Mathf.Lerp(pos.y, wantedPos, Time.deltaTime * 25);

            value = wantedPos - PrivousWantedPos;
            PrivousWantedPos = wantedPos;
            if (Input.GetMouseButtonUp(0))
            {
                wantedPos = wantedPos + value * 40;
                MouseClicked = false;
            }
        }
        else
        {
            if (min < max)
                wantedPos = Mathf.Clamp(wantedPos, min, max);
            else
                wantedPos = Mathf.Clamp(wantedPos, max, min);
            if (FirstAutoScrol)
                wantedPos += Time.deltaTime*0.3f;
            pos.y = Mathf.Lerp(pos.y, wantedPos, Time.deltaTime * 6);
        }
        ScrollGO.localPosition = pos;
    }


    private void ScrollX(float min, float max){
		Vector3 pos = ScrollGO.localPosition;
		if(Input.GetMouseButtonDown(0)){
			if(isClicked(scrollClickArea)){
				MouseClickedX=true;
				mouseStartX=Input.mousePosition.x;
				startGroupPosX=pos.x;
			}
		}
		
		// ScrollX keeps its own drag flag and positions, so in BothScroll the horizontal drag runs
		// apart from the vertical one, and it has no fling.
		if(MouseClickedX){
			float offSet = mouseStartX - Input.mousePosition.x;
            wantedPosX = startGroupPosX - offSet * fector;
            if (min < max)
                wantedPosX = Mathf.Clamp(wantedPosX, min - padVal, max + padVal);
            else
                wantedPosX = Mathf.Clamp(wantedPosX, max - padVal, min + padVal);
            pos.x = Mathf.Lerp(pos.x, wantedPosX, Time.deltaTime*25);
			
			if(Input.GetMouseButtonUp(0)){
				MouseClickedX=false;
			}
        }
        else
        {
            if (min < max)
                wantedPosX = Mathf.Clamp(wantedPosX, min, max);
            else
                wantedPosX = Mathf.Clamp(wantedPosX, max, min);
            // Horizontal easing uses the fast rate of 25 even after release.
            pos.x = Mathf.Lerp(pos.x, wantedPosX, Time.deltaTime * 25);
        }
        ScrollGO.localPosition = pos;

	}
	
    /// <summary>
    /// Only the first hit within 100 units counts, so another collider in front of the click area
    /// blocks the drag.
    /// </summary>
    bool isClicked(Transform b){
		RaycastHit hit;
		if(Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition),out hit,100.0f)) {
			if(hit.transform.GetInstanceID()== b.GetInstanceID())
				return true;
			else
				return false;
		}
		return false;
	}
}
