/*
 * Animates torch flicker each frame. A clock that runs at a wobbling rate feeds two summed sine
 * waves, which give an intensity between 0 and 1. That intensity fades the bright sprite, shrinks
 * the light and dims the alpha of the light and of the optional background.
 */
using UnityEngine;

public class Torch : MonoBehaviour {
	public tk2dSprite BrightTorch, TorchLight, Background;

	public float timeOffset;

	protected Color lightColor;
	protected Color backgroundColor;

	public float SpeedMultiplier = 1.0f;
	public float InnerSpeedMultiplier = 5.0f;
	public float InnerIntensity = 0.25f;
	
	public float AlphaFlickerRange = 0.1f;
	public float BackgroundFlickerRange = 0.1f;
	public float SizeFlickerRange = 0.1f;

	public float FlickerSpeedRange = 0.3f;
	public float FlickerSpeedRate = 1.5f;

	protected float time;
	
	void Awake() {
		lightColor = TorchLight.color;
		if(Background != null)
			backgroundColor = Background.color;

		// The offset shifts this torch's phase so that separate torches do not flicker in step.
		time = timeOffset;
	}
	
	void Update() {
		// The clock rate varies within 1 ± FlickerSpeedRange, which is 0.7 to 1.3 with the
		// defaults.
		float timeFactor = 1.0f + Mathf.Sin(time * FlickerSpeedRate) * FlickerSpeedRange;
		time += Time.deltaTime * timeFactor;

		// The numerator ranges from 0 to 2 + 2*InnerIntensity, so dividing by that keeps intensity
		// within 0..1. With InnerIntensity 0.25 the divisor is 2.5.
		float intensity = (1.0f + Mathf.Sin(time * SpeedMultiplier) + (1.0f + Mathf.Sin(time * InnerSpeedMultiplier * SpeedMultiplier)) * InnerIntensity) / (2.0f + 2.0f * InnerIntensity);
		// With the defaults, full intensity scales the light to 0.9.
		float size = 1.0f - SizeFlickerRange * intensity;

		BrightTorch.color = new Color(BrightTorch.color.r, BrightTorch.color.g, BrightTorch.color.b, 1.0f - intensity);
		TorchLight.transform.localScale = new Vector3(size, size, size);
		TorchLight.color = new Color(lightColor.r, lightColor.g, lightColor.b, lightColor.a * (1.0f - AlphaFlickerRange * intensity));
		if(Background != null)
			Background.color = new Color(backgroundColor.r, backgroundColor.g, backgroundColor.b, backgroundColor.a * (1.0f - BackgroundFlickerRange * intensity));
	}
}
