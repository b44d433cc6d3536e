namespace ChartboostSDK
{

	/// <summary>
	/// Reasons a click on a Chartboost link can fail.
	/// </summary>
	public enum CBClickError 
	{
		UriInvalid,			// The URI of the clicked link couldn't be parsed.
		UriUnrecognized,	// THe URI of the clicked link couldn't be loaded because the system didn't recognize it.
		AgeGateFailure,		// The user failed the age gate when loading the link.
		Internal			// Some error internal to the Chartboost SDK.
	};

	/// <summary>
	/// Values are explicit and start at 1.
	/// </summary>
	public enum CBLevelType 
	{
		HIGHEST_LEVEL_REACHED = 1,
		CURRENT_AREA = 2,
		CHARACTER_LEVEL = 3,
		OTHER_SEQUENTIAL = 4,
		OTHER_NONSEQUENTIAL = 5
	};

	// Specifies whether or not Chartboost's views should respect or ignore status bars (like the one on the iPhone 5.)
	public enum CBStatusBarBehavior
	{
		Ignore,
		RespectButtons,
		Respect
	};
}
