namespace Pelvedor
{
	/// <summary>
	/// Whether an image view fades its image in when it has loaded.
	/// </summary>
	enum FadeOptions
	{
		Always,
		Never
	}
}
