namespace RENNOTIA.FeatureSupport
{
	/// <summary>
	/// Optional visual features that a device may not be able to afford.
	/// </summary>
	public enum FeatureType
	{
		Vignette,
		FracturedDestruction,
		FeaturedMaterial,
	}
}
