using UnityEngine;

public class PatchReset : MonoBehaviour {

	// Arms a reused patch again: every trigger under it, active or not, runs anew.
	public void reset()
	{
		foreach (DistanceBasedAnimationTriger triger in GetComponentsInChildren<DistanceBasedAnimationTriger>(true))
		{
			triger.gameObject.SetActive(true);
			triger.reset();
		}
	}
}
