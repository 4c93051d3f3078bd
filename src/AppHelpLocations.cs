namespace Agilent.SA.DigitalVideo
{
	/// <summary>
	/// Help topic ids of the mode's soft keys and panels.
	/// </summary>
	internal enum AppHelpLocations
	{
		ModeSetup = 31050,
		RadioStdButton = 31051,
		RadioBWButton = 31053,
		VersionButton = 31054,
		TransModeButton = 31055,
	}
}
