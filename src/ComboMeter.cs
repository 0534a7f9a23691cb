/*
 * Sets the meter's fill height and texture tiling from a curve of fillVal. Above 0.6 it shows the
 * boost-on marker and a banner for four seconds; otherwise it shows the boost-off marker.
 */
using UnityEngine;
using System.Collections;

public class ComboMeter : MonoBehaviour {

	public float fillVal=0;

	public AnimationCurve fillcurve;

	private Transform fillScaleNode;
	private Material fillTiling;
	private Transform boostOn;
	private Transform boostOff;
	public void setFillVal(float val)
	{
		fillVal=val;
		change ();
	}



	void Start()
	{
		init ();
	}

	private void init()
	{
		fillVal=0;
		fillScaleNode = transform.Find ("Meter/Fill");
		fillTiling=transform.Find("Meter/Fill/Fill_Visual").GetComponent<MeshRenderer>().material;
		boostOn=transform.Find("BoostON");
		boostOff=transform.Find("BoostOff");
		ShowBoostBanner (false);
	}

	private void change()
	{
		fillScaleNode.localScale = new Vector3 (1, fillcurve.Evaluate (fillVal), 1);

		fillTiling.mainTextureScale=new Vector2 (1, fillcurve.Evaluate (fillVal));

		// Each call above 0.6 starts another AutoHideBanner, so timers stack and the first one to
		// finish hides the banner.
		if (fillVal > 0.6f) {
			boostOn.renderer.enabled=true;
			boostOff.renderer.enabled=false;
			StartCoroutine("AutoHideBanner");
				} 
		else
		{
			boostOn.renderer.enabled=false;
			boostOff.renderer.enabled=true;
		}
	}


	private IEnumerator AutoHideBanner()
	{
		ShowBoostBanner ();
		yield return new WaitForSeconds (4);
		ShowBoostBanner (false);
	}
	public void ShowBoostBanner(bool flag=true)
	{
		if (flag) {
						// The shown banner sits at the local origin; hiding moves it up 5 units.
						transform.Find ("BoostText").localPosition = new Vector3 (0, 0, 0);
				} 
		else if (!flag) {
			transform.Find ("BoostText").localPosition = new Vector3 (0, 5, 0);		
				}
	}

}
