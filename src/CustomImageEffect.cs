/*
 * Passes each rendered camera image through the assigned material, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CustomImageEffect : MonoBehaviour {
	public Material material;

	private void OnRenderImage(RenderTexture source, RenderTexture destination) {
		Graphics.Blit(source, destination, material);
	}

}
