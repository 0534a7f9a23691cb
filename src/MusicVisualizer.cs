/*
 * Each frame reads 64 spectrum values from aSource, scales them down and sums them into specCount
 * bands. When the loop passes a band boundary, it weights the band's sum, stores it in
 * spectrumsOut and sends bands 0 to 2 to the static callbacks, then resets that band. Start must
 * size the band arrays before Update runs.
 */
using UnityEngine;

public class MusicVisualizer : MonoBehaviour {

	public float[] samples = new float[64];

	public AudioSource aSource;

	public int specCount =5;

	public float[] spectrums;

	public float[] spectrumsOut;

	public Transform[] barsT;
	/// <summary>
	/// Static, so listeners subscribe without a reference to this component; only the first three
	/// bands raise events.
	/// </summary>
	public static System.Action<float> VisulizeC1;
	public static System.Action<float> VisulizeC2;
	public static System.Action<float> VisulizeC3;

	private Transform goTransform;

	private PatchTerrainController patchTerrainController;

	void Start () {

		spectrums = new float[specCount];
		spectrumsOut = new float[specCount];

		patchTerrainController = GameObject.Find("PatchesGroup").GetComponent<PatchTerrainController>();
	}
	
	// Update is called once per frame
	void Update () {
	
		aSource.GetSpectrumData(samples, 0, FFTWindow.BlackmanHarris);




		int j = 0;

		for(int i =0;i<samples.Length;i++)
		{
			// Dividing by both the sample count and the band count keeps the summed bands small.
			samples[i] = samples[i]/samples.Length/specCount;

			if(j < specCount)
			{
				spectrums[j]+=samples[i];
			}

			// With 64 samples and 5 bands the width is 12, so band 0 closes at i=13 with weight
			// 100+169=269, and band 4 closes at i=61.
			if(i>((samples.Length/specCount)*(j+1)) && j < specCount)
			{
				switch(j)
				{
				case 0:
				{
					if(VisulizeC1 != null)
						VisulizeC1(spectrums[j] * (100+i*i));
					break;
				}
				case 1:
				{
					
					if(VisulizeC2 != null)
						VisulizeC2(spectrums[j] * (100+i*i));
					break;
				}
				case 2:
				{
					if(VisulizeC3 != null)
						VisulizeC3(spectrums[j] * (100+i*i));
					break;
				}
				}
				spectrumsOut[j] = spectrums[j] * (100+i*i);
				spectrums[j]=0;
				j++;
			}
			

		}


		
	}

}
