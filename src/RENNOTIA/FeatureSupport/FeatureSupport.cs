namespace RENNOTIA.FeatureSupport
{
	/// <summary>
	/// Tells whether the device runs an optional feature. This host has no low-end path, so every
	/// feature is supported.
	/// </summary>
	public static class FeatureSupport
	{
		public static bool IsFeatureSupported(FeatureType feature)
		{
			return true;
		}
	}
}
