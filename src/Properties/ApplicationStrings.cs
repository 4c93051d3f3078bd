using System.Globalization;
using System.Resources;

namespace Agilent.SA.DigitalVideo.Properties
{
	/// <summary>
	/// The mode's resource strings.
	/// </summary>
	internal static class ApplicationStrings
	{
		private static readonly ResourceManager resourceMan = new ResourceManager(typeof(ApplicationStrings));

		internal static string CLIP_DigitalVideoPreAdjustAtten
		{
			// Looked up on every read, so the text follows the current UI culture.
			get { return resourceMan.GetString("CLIP_DigitalVideoPreAdjustAtten", CultureInfo.CurrentUICulture); }
		}
	}
}
