/*
 * Drives a vertically scrolling list of tappable buttons from pointer input and is polled once per
 * frame through VerticalScroll. A press inside the click area starts a drag that converts pointer
 * pixels to local units. The drag may overscroll by a padding margin, and on release the list
 * flings by the last frame's movement. Without a drag, the target is clamped to the range and the
 * list eases toward it. A press on a listed button arms it, and releasing over it without dragging
 * more than 12 pixels returns its index.
 */
using UnityEngine;

public class ButtonScrollActions
{
	private Transform scrollClickArea;
	private Transform ScrollGO;
	private Camera cam;
	private float fector;

	private ActiveButton activeButton;
	private Transform[] buttonTlist;
	private LayerMask layerMask;

	private bool MouseClicked;

	private float mouseStart;
	private float startGroupPos;

	private float wantedPos;
	private float PrivousWantedPos;
	private MusicManager musicManager;
	private float padVal=0.2f;
	private AnimationCurve curve;
	private float speed;
	private float t;
	private float storedY;
	bool FirstAutoScrol=true;

	public ButtonScrollActions (Transform ClickArea, Transform transformToScroll, Camera Cam, float startingPos,float ScrollPading, Transform[] BL,float max,AnimationCurve c,float s)
	{
		ScrollGO = transformToScroll;
		scrollClickArea = ClickArea;
		cam = Cam;
		padVal=ScrollPading;
		// Local units per screen pixel: the orthographic view's world height over the screen's
		// pixel height, divided by the parent's world scale. With orthographicSize 5, a 1000-pixel
		// screen and parent scale 2, one pixel of drag moves the list 0.005 units.
		fector = cam.orthographicSize * 2f / Screen.height / transformToScroll.parent.lossyScale.y;
		wantedPos = startingPos;
		buttonTlist = BL;
		activeButton = null;
		musicManager = GameObject.Find ("MusicManager").GetComponent<MusicManager>();
		FirstAutoScrol=true;
		// The list starts at max, and the first auto-scroll eases from there (storedY) to the
		// starting position.
		ScrollGO.setLocalPosY(max);
		curve=c;
		speed=s;
		storedY=ScrollGO.localPosition.y;
	}

	public void setStartingPos (float startingPos)
	{
		wantedPos = startingPos;
	}

	/// <summary>
	/// Returns the index of a button tapped this frame, or -1. min and max may be given in either
	/// order.
	/// </summary>
	public int VerticalScroll (float min, float max)
	{

		Vector3 sGopos = ScrollGO.localPosition;
		float force = 0f;


		if (Input.GetMouseButtonDown (0)) {
			FirstAutoScrol=false;
			if (this.isClicked (scrollClickArea)) {
				MouseClicked = true;
				mouseStart = Input.mousePosition.y;
				startGroupPos = sGopos.y;
			}

			activeButton = null;



			// Only the nearest raycast hit can match, so this records the button directly under
			// the pointer, if there is one.
			for (int i = 0; i < this.buttonTlist.Length; i++) {
				if (this.buttonClicked (this.buttonTlist [i])) {
					activeButton = new ActiveButton (this.buttonTlist [i], this.buttonTlist [i].parent.localScale, 1, i);
					
				}
			}
		}

		if (this.MouseClicked) {


			// Drag distance in pixels since the press, positive when the pointer moves down, which
			// lowers the target.
			float y = this.mouseStart - Input.mousePosition.y;

			this.wantedPos = this.startGroupPos - (y * this.fector);


			if (min < max) {

				// While dragging, the target may exceed the range by padVal on either side.
				this.wantedPos = Mathf.Clamp (this.wantedPos, min-padVal, max+padVal);
			}else{
				this.wantedPos = Mathf.Clamp (this.wantedPos, max-padVal, min+padVal);
			}
			
			
			sGopos.y = Mathf.Lerp (sGopos.y, this.wantedPos, Time.deltaTime * 25f);



			// The target's change over the last frame, kept as the fling velocity for release.
			force = this.wantedPos - this.PrivousWantedPos;
			PrivousWantedPos = wantedPos;

		
		
			
			if (activeButton != null) {

				// More than 12 pixels of drag cancels the tap and restores the button's scale.
				if (Mathf.Abs (y) > 12f) {
				
					activeButton.resetScale ();
				
					activeButton = null;
				
				} else if (this.buttonClicked (activeButton.buttonT)) {
					
					activeButton.growScale (0f);
				} else {
					activeButton.resetScale ();
				}
	
			}

			
			
			if (Input.GetMouseButtonUp (0)) {
				 t=0;
				storedY=sGopos.y;
				// Fling: adds 40 times the last frame's change, so 0.01 adds 0.4 to the target.
				// Once released, the target is clamped back into range.
				this.wantedPos = this.wantedPos + (force * 40);
				MouseClicked = false;

				if (activeButton != null) {


					if(this.buttonClicked (activeButton.buttonT)){

				musicManager.playSound(Sounds.buttonTap);
					

				int retVal = activeButton.buttonIndex;
				activeButton.resetScale ();
				activeButton = null;
				return retVal; 
					}

				}

			}
			
		} else {

	


			// Uses the unpadded range, so an overscrolled or flung target is pulled back inside
			// it.
			if (min < max) {
				
				this.wantedPos = Mathf.Clamp (this.wantedPos, min, max);
			}else{
				this.wantedPos = Mathf.Clamp (this.wantedPos, max, min);
			}





						// Runs only until the first press. t advances by speed per second, so the
						// curve plays over 1/speed seconds and the position then stays where it
						// stopped.
						if(FirstAutoScrol){
							t+=Time.deltaTime*speed;

							if(t<=1){
								sGopos.y = Mathf.Lerp (storedY, this.wantedPos, curve.Evaluate (t));
							}
						}else{
			sGopos.y = Mathf.Lerp (sGopos.y, this.wantedPos, Time.deltaTime * 6f);
						}
		



	

		}

		ScrollGO.localPosition = sGopos;

		return -1;



	}

	/// <summary>
	/// True when the nearest collider within 100 units under the pointer belongs to b.
	/// </summary>
	private bool buttonClicked (Transform b)
	{
		RaycastHit hit;
	
		if (Physics.Raycast (cam.ScreenPointToRay (Input.mousePosition), out hit, 100f)) {

			if (hit.transform.GetInstanceID () == b.GetInstanceID ()) {
			
				return true;
			}

			return false;
		} else {
		
			return false;
		}
	}

	/// <summary>
	/// Unlike buttonClicked, checks every hit along the ray, so the click area counts even when a
	/// button lies in front of it.
	/// </summary>
	private bool isClicked (Transform b)
	{

	
		 var RAray=Physics.RaycastAll(cam.ScreenPointToRay (Input.mousePosition), 100f);

		if (RAray.Length > 0) {



				for (int i = 0; i < RAray.Length; i++) {

					if (RAray [i].transform.GetInstanceID () == b.GetInstanceID ()) {
						
						return true;
					
					}
			}



			return false;
				
		} else {
			
			return false;
		}
	}








}
