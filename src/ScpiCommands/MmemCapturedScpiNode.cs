using Keysight.Ccl.Api.UI.Scpi;

namespace Agilent.SA.DigitalVideo.ScpiCommands
{
	/// <summary>
	/// The MMEMory branch of the SCPI tree that the mode's file commands are attached to.
	/// </summary>
	internal static class MmemCapturedScpiNode
	{
		/// <summary>
		/// Adds MMEMory, MMEMory:LOAD and MMEMory:STORe where the tree lacks them.
		/// </summary>
		public static void AddScpiMmemCapturedNode(ScpiTree tree)
		{
			ScpiNode mmem = tree.FindNode("MMEMory") ?? tree.AddChild(new ScpiNode("MMEMory", null, null));
			if (mmem.FindNode("LOAD") == null)
				mmem.AddChild(new ScpiNode("LOAD", null, null));
			if (mmem.FindNode("STORe") == null)
				mmem.AddChild(new ScpiNode("STORe", null, null));
		}
	}
}
