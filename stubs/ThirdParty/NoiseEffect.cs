// Stand-in for the Unity standard-asset NoiseEffect camera image effect: a component holding its shaders and textures (no rendering).
using UnityEngine;

public class NoiseEffect : MonoBehaviour
{
	public Shader shaderRGB;
	public Shader shaderYUV;
	public Texture grainTexture;
	public Texture scratchTexture;
}
