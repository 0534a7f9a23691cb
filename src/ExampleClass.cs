/*
 * Each frame, draws the spectrum of the MusicVisualizer's audio source on MusicManager as green
 * debug lines against a logarithmic x axis.
 */
using UnityEngine;
public class ExampleClass : MonoBehaviour
{
	private void Start()
	{
		this.audioSource = GameObject.Find("MusicManager").GetComponent<MusicVisualizer>().aSource;
	}

	private void Update()
	{
		// Unity requires the sample count to be a power of two; this reads 1024 bins from channel
		// 0.
		float[] spectrumData = this.audioSource.GetSpectrumData(1024, 0, FFTWindow.BlackmanHarris);
		for (int i = 1; i < 1023; i++)
		{
			Debug.DrawLine(new Vector3(Mathf.Log(i - 1), spectrumData[i - 1] - 10f, 1f), new Vector3(Mathf.Log(i), spectrumData[i] - 10f, 1f), Color.green);
		}
	}

	private AudioSource audioSource;
}
