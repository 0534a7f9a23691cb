using System;
using UnityEngine;
using System.Collections;

[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour {

	public bool generateTriangleStrips = true;
	
	// Use this for initialization
	void Start () {
		// Get a list of all the mesh filters
		Component[] filters = GetComponentsInChildren(typeof(MeshFilter));
		
		// Get the world-to local matrix of our parent,  we'll pre-transform all vertices into this matrix
		Matrix4x4  myTransform = transform.worldToLocalMatrix;
		
		// Setup a Hashtable to map materials to mesh instances,  this allows us to get one
		// combined mesh for each different material,  we can thusly support multiple materials,
		// and still get decent performance.
		
		Hashtable materialToMesh = new  Hashtable();
		
		for (int i=0; i<filters.Length; i++)
		{
			MeshFilter filter = filters[i] as MeshFilter;
			Renderer curRenderer = filters[i].renderer;
			MeshCombineUtility.MeshInstance instance = new  MeshCombineUtility.MeshInstance ();
			instance.mesh = filter.sharedMesh;
			
			if (curRenderer != null &&  curRenderer.enabled && instance.mesh != null)
			{
				instance.transform = myTransform * filter.transform.localToWorldMatrix;
				
				Material[] materials =  curRenderer.sharedMaterials;
				for (int m = 0; m < materials.Length;  m++)
				{
					instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount -  1);
					
					ArrayList objects = (ArrayList)materialToMesh[materials[m]];
					if (objects != null)
					{
						objects.Add(instance);
					}
					else
					{
						
						// Create a new instance list for this material,  add this instance to the list,  and
						// add it to our hashtable.
						objects = new ArrayList ();
						objects.Add(instance);
						materialToMesh.Add(materials[m], objects);
					}
				}
				
				// Disable mesh renderer,  we have a new mesh
				curRenderer.enabled = false;
			}
			
		}
		
		// For each different material,  generate one mesh,  add it to combine instances array and assign it
		// to a game object as a child.
		foreach (DictionaryEntry de in materialToMesh){
			
			// Get instance list from our hashtable,  we'll use it to create one mesh
			ArrayList elements = (ArrayList) de.Value;
			MeshCombineUtility.MeshInstance[] instances =  (MeshCombineUtility.MeshInstance[])elements.ToArray
				(typeof(MeshCombineUtility.MeshInstance));
			
			// If there's only one material,  put the combined mesh on this game object,
			// set the proper components,  dont do any more work here.
			if (materialToMesh.Count == 1)
			{
				if (this.GetComponent(typeof(MeshFilter))==null)
				{
					gameObject.AddComponent(typeof(MeshFilter));
				}
				if (!GetComponent("MeshRenderer"))
				{
					gameObject.AddComponent("MeshRenderer");
				}
				MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances,  generateTriangleStrips);
				renderer.material = (Material)de.Key;
				renderer.enabled = true;
				
			}
			else
			{
				// Create a game object,  mark it as a child of our game object,  reset it's position,
				// attach it,  set our material,  set the mesh.
				
						
				GameObject go = new GameObject("Combined mesh");
				go.transform.parent = transform;
				go.transform.localScale = Vector3.one;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localPosition = Vector3.zero;
				go.AddComponent(typeof(MeshFilter));
				go.AddComponent("MeshRenderer");
				go.renderer.material = (Material)de.Key;
				MeshFilter filter = (MeshFilter)go.GetComponent(typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances,  generateTriangleStrips);
			}
		}
	}
	

}
