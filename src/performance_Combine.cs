/*
 * Merges the child meshes of a grid object into fewer draws, can undo that, and hides cells off
 * the outer faces. DoCombine groups each enabled child mesh by shared material, builds one mesh
 * per material and disables the source renderers. DoUnCombine destroys those meshes and re-enables
 * the sources. Start fills gridLength, which HideBackface uses to decide which cells stay visible.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class performance_Combine : MonoBehaviour{
    public bool generateTriangleStrips = true;
    private int gridLength = 0;
    public void Start(){
        gridLength = 0;
        // GetComponentInChildren checks this object first, so baux is normally its own transform
        // and the loop walks its direct children; children at heights 0, 1, 2 and 3 give
        // gridLength 3.
        Transform baux = (Transform)this.gameObject.GetComponentInChildren(typeof(Transform));
        foreach (Transform child in baux) {
            if (child.transform.position.y > gridLength) {
                gridLength = (int)Mathf.Round(child.transform.position.y);
            }
        }
    }
    public void DoCombine(){
        Component[] meshFilters = GetComponentsInChildren(typeof(MeshFilter));        	

		Matrix4x4 matrix = transform.worldToLocalMatrix;

		// The dictionary key holds the shared material which is held by the combined meshes
		// The ArrayList's are to hold all the combine instances that are combined into that submesh

		Hashtable dictionary = new Hashtable();
		
		MeshFilter filter;
		Renderer curRenderer;
		MeshCombineUtility.MeshInstance instance;
		Material[] materials;
		for (int i=0;i<meshFilters.Length;i++){
		
			filter = (MeshFilter)meshFilters[i];
			if(filter.transform.name == "cube_Box"){
			
				filter.renderer.enabled = false;
				continue;
			}
			
			curRenderer = meshFilters[i].renderer;
			
			instance = new MeshCombineUtility.MeshInstance();
			instance.mesh = filter.sharedMesh;
			
			if (curRenderer != null && curRenderer.enabled && instance.mesh != null) {
			
				// Maps the child's vertices into this object's local space so that the merged mesh
				// lines up when it is attached here or to a child at the identity transform.
				instance.transform = matrix * filter.transform.localToWorldMatrix;
				
				materials = curRenderer.sharedMaterials;
				for (int m = 0;m<materials.Length;m++){
	
					// Clamps to the last submesh when the renderer has more materials than the
					// mesh has submeshes: a one-submesh mesh with three materials adds submesh 0
					// to each of the three material groups.
					instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);
										
					ArrayList tempObject = (ArrayList)dictionary[materials[m]];
					if (tempObject != null){

						tempObject.Add(instance);    				
					}
					else{
		
						tempObject = new ArrayList ();
						tempObject.Add(instance);										
						dictionary.Add(materials[m], tempObject);  
					}							
				}			
				curRenderer.enabled = false;
			}	
		}
		
		foreach (DictionaryEntry o in dictionary)
		{
			MeshCombineUtility.MeshInstance[] instances = (MeshCombineUtility.MeshInstance[])((ArrayList)o.Value).ToArray(typeof(MeshCombineUtility.MeshInstance));
			// With one material, the merged mesh replaces this object's own filter and renderer;
			// otherwise each material gets a child named "Combined mesh", the name DoUnCombine
			// looks for.
			if(dictionary.Count == 1){
			
				if (GetComponent(typeof(MeshFilter)) == null){
					gameObject.AddComponent(typeof(MeshFilter));
				}
				if (!GetComponent("MeshRenderer")){
					gameObject.AddComponent("MeshRenderer");
				}
				filter = (MeshFilter)GetComponent(typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
				renderer.material = (Material)o.Key;
				renderer.enabled = true;			
			}				
			else{
			
				GameObject go = new GameObject("Combined mesh");
				go.transform.parent=transform;
				go.transform.localScale = Vector3.one;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localPosition = Vector3.zero;
				go.AddComponent(typeof(MeshFilter));
				go.AddComponent("MeshRenderer");				
				go.renderer.material = (Material)o.Key;
				filter = (MeshFilter)go.GetComponent(typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
			}
		}
		
		
	}
	
	public void HideBackface(){
	
		Component[] baux = GetComponentsInChildren(typeof(Transform));
		foreach (Transform child in baux) {
			if(child.parent && child.parent.name == transform.name){
			
			
				// On rounded coordinates, a cell keeps its descendants rendering only if it lies
				// on the z = 0 face or on the y or x face at gridLength; with gridLength 3,
				// (1,1,2) is hidden and (1,3,2) is not.
				if(Mathf.Round(child.position.z) != 0 && Mathf.Round(child.position.y) != gridLength && Mathf.Round(child.position.x) != gridLength){
				
					if(child.gameObject.renderer ){
				
						child.gameObject.renderer.enabled = false; 
					}
		
					if(child.light){
			
						child.light.enabled = false; 
					}
								
					ChangeRenderingStateOfChildrenObjects(false, child);	
				}

				
				// Each direct child's own renderer is switched off in either case; only its
				// descendants differ.
				if(child.gameObject.renderer ){
				
					child.gameObject.renderer.enabled = false; 
				}
			}
		}	
	}
	
	public void ChangeRenderingStateOfChildrenObjects(bool renderingState, Transform gameCell){
	
		Transform baux = (Transform)gameCell.GetComponentInChildren(typeof(Transform));		
		foreach (Transform child in baux) {
			// Matching by parent name keeps this to direct children, and the recursion reaches
			// deeper levels; a cube_Box is left untouched, but its children are still visited.
			if(child.parent && child.parent.name == gameCell.name){
			
				if(child.name != "cube_Box"){
				
					if(child.gameObject.renderer ){
				
						child.gameObject.renderer.enabled = renderingState; 
					}
			
					if(child.light){
		
						child.light.enabled = renderingState; 
					}
				}
			
				ChangeRenderingStateOfChildrenObjects(renderingState, child);			
			}
		}
	}
	
	
	public void DoUnCombine(){

		Component[] meshFilters = GetComponentsInChildren(typeof(MeshFilter));        	

		Matrix4x4 matrix = transform.worldToLocalMatrix;
		Hashtable dictionary = new Hashtable();

		for (int i=0;i<meshFilters.Length;i++){
		
			MeshFilter filter = (MeshFilter)meshFilters[i];
			if(filter.transform.name == "cube_Box"){
			
				continue;
			}
			
			// The children that a combine with several materials made go, with their meshes.
			if(filter.transform.name == "Combined mesh"){
			
				Destroy(filter.sharedMesh);
				Destroy(filter.gameObject);
				continue;
			}
			
			// This object's own MeshFilter is in the list too, so its renderer is enabled here and
			// then switched off again below.
			filter.renderer.enabled = true;
			

		}
		
		Component combinedFilter = gameObject.GetComponent(typeof(MeshFilter));
		// Removing this object's filter and mesh and turning off its renderer drops the
		// single-material merged mesh; after several materials this object has neither.
		if(combinedFilter) Destroy(((MeshFilter)combinedFilter).sharedMesh);
		Destroy(combinedFilter);
		
		if(gameObject.renderer) gameObject.renderer.enabled = false;
	
	}
	

	
	public void Main(){
	}
}
