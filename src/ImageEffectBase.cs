/*
 * Shared base for camera image effects: Start disables the component when image effects or the
 * assigned shader are unsupported, and the material property builds one Material from shader on
 * demand for subclasses to use in OnRenderImage.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[AddComponentMenu("")]
public class ImageEffectBase : MonoBehaviour {
	
	public Shader shader;
	private Material m_Material;
	
	// Called when start
	protected virtual void Start()
	{
		// Disable if we don't support image effects
		if (!SystemInfo.supportsImageEffects) {
			enabled = false;
			return;
		}

		// Disable the image effect if the shader can't
		// run on the users graphics card
		if (shader == null || !shader.isSupported)
			enabled = false;
	}

	protected Material material {
		get {
			// Built on first access and flagged so it is neither saved nor shown. OnDisable
			// destroys it, so the next access after re-enabling builds a new one.
			if (m_Material == null) {
				m_Material = new Material(shader);
				m_Material.hideFlags = HideFlags.HideAndDontSave;
			}
			return m_Material;
		}
	}

	protected virtual void OnDisable() {
		if(m_Material)
			DestroyImmediate(m_Material);
	}
}
