/*
 * Turns mouse input into button presses by raycasting from a camera. A press over a listed
 * transform makes it the active button, and its parent grows while the pointer stays over it. A
 * release over it returns its index; otherwise the method returns -1.
 */
using UnityEngine;

public class ButtonActions
{
	Transform [] buttonTlist;
    Camera cam;
	ActiveButton activeButton;
    LayerMask layerMask;
    MusicManager musicManager;

	public ButtonActions( Transform [] BL, Camera c)
	{
		buttonTlist = BL;
		cam = c;
		activeButton=null;
        // -1 sets every bit, so the raycast tests all layers; the other constructor inverts the
        // given mask so that its layers are skipped.
        layerMask = -1;
        musicManager = GameObject.Find("MusicManager").GetComponent<MusicManager>();
    }
	public ButtonActions(Transform [] BL, Camera c, LayerMask lm)
	{
		buttonTlist=BL;
		cam = c;
		activeButton=null;
        layerMask = ~lm.value;
        musicManager = GameObject.Find("MusicManager").GetComponent<MusicManager>();
	}
	public int getButtonClicks()
	{
		int i=0;
		//Clean Active Button if someone else presses down in the meantime
		if(Input.GetMouseButtonDown(0))
		{
			activeButton=null;
			
			for(i=0;i<buttonTlist.Length;i++)
			{
				if (buttonClicked(buttonTlist[i]))
				{
					activeButton = new ActiveButton(buttonTlist[i],buttonTlist[i].parent.localScale,1,i);
				}
			}
		}
		
		if (activeButton!=null)
		{
			if(buttonClicked(activeButton.buttonT))
			{
				activeButton.growScale(0);
			}
			else
			{
				activeButton.resetScale();
			}
			
			// A release away from the button returns -1 and leaves activeButton set until the next
			// press clears it.
			if(Input.GetMouseButtonUp(0)&&buttonClicked(activeButton.buttonT))
			{
                musicManager.playSound(Sounds.buttonTap);
				int k = activeButton.buttonIndex;
				
				activeButton.resetScale();
				
				activeButton=null;
				
				return k;
			}
		}

		return -1;
	}

	bool buttonClicked(Transform b)
	{
		RaycastHit hit;
		if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 100f,layerMask))
		{
			// Instance IDs are compared, so a hit on any other transform, including a child
			// collider, counts as a miss.
			if(hit.transform.GetInstanceID()==b.GetInstanceID())
			{
				return true;
			}
			else
				return false;
		}
		else
			return false;
	}
}

internal class ActiveButton
{
	public Transform buttonT;
	public Vector3 scaleHolder=Vector3.zero;
	public int buttonType;
	public int buttonIndex;

	public ActiveButton()
	{
		this.buttonT = null;
		this.scaleHolder = Vector3.zero;
		this.buttonType=-1;
		this.buttonIndex = -1;
	}
	public ActiveButton(Transform t, Vector3 v3, int type, int index)
	{
		this.buttonT = t;
		this.scaleHolder = v3;
		this.buttonType=type;
		this.buttonIndex=index;
	}
	public void growScale(float factor)
	{
		float yFactor=0;
		if(factor==0)
		{
			// With factor 0 the growth is read from the parent's current scale, so an x scale of 2
			// adds 0.4 / 2 / 4 = 0.05 to the stored x.
			factor=0.4f/buttonT.parent.localScale.x/4;
			yFactor=0.4f/buttonT.parent.localScale.y/4;
		}
		this.buttonT.parent.localScale =this.scaleHolder+new Vector3(factor, yFactor, 1);
	}
	
	public void resetScale()
	{
		this.buttonT.parent.localScale =this.scaleHolder;
	}
}
