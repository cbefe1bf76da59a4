/*
 * Keeps this object alive across scene loads and, after each load, swaps the Mobile/Diffuse shader
 * on mesh renderer materials for the assigned replacement shader.
 */
using UnityEngine;

public class AndroidDiffuseShaderReplacer : MonoBehaviour {

	[SerializeField]
	private Shader androidDiffuseShader;

	void Start () {
		// Without this, the object would be destroyed on the next load and OnLevelWasLoaded would
		// not run for later scenes.
		DontDestroyOnLoad (gameObject);
	}

	void OnLevelWasLoaded(int index){
		Debug.Log ("starting to replace diffuse shaders");
		MeshRenderer[] c = FindObjectsOfType<MeshRenderer>();
		foreach(MeshRenderer r in c){
			// Reading material gives the renderer its own material instance, so the swap leaves
			// the shared material asset unchanged.
			if(r.material.shader == Shader.Find ("Mobile/Diffuse")){
				r.material.shader = androidDiffuseShader;
				Debug.Log ("Shader of " + r.gameObject.name + " replaced", r.gameObject);
			}
		}
	}
}
