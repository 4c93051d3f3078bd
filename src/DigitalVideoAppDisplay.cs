using Agilent.SA.Application;
using Agilent.SA.Display;
using Agilent.SA.Drawing;

namespace Agilent.SA.DigitalVideo
{
	/// <summary>
	/// View of the Digital Video application.
	/// </summary>
	internal class DigitalVideoAppDisplay : ApplicationDisplay
	{
		public DigitalVideoAppDisplay(InstrumentStyle style, ApplicationBase app)
			: base(style, app)
		{
		}
	}
}
