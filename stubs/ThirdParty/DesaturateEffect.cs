// Stand-in for the DesaturateEffect camera image effect: a component holding its shader, ramp texture and settings (no rendering).
using UnityEngine;

public class DesaturateEffect : MonoBehaviour
{
	public Shader shader;
	public float desaturateAmount;
	public Texture textureRamp;
	public float rampOffsetR;
	public float rampOffsetG;
	public float rampOffsetB;
}
