/// <summary>
/// Names sixteen asset kinds, and Invalid is zero, so a default AssetType reads Invalid.
/// </summary>
public enum AssetType
{
	Invalid,
	AnimationClip,
	AudioClip,
	Cubemap,
	Flare,
	Font,
	GUISkin,
	Material,
	Mesh,
	MovieTexture,
	PhysicMaterial,
	Prefab,
	RenderTexture,
	Shader,
	TextAsset,
	Texture2D,
}
