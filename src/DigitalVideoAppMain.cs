/*
 * Process entry point that hands the command-line arguments to the base DoMain, typed with this
 * class and the main form class.
 */
using System;
using System.Windows;
using Keysight.SA.Application.System;
using Agilent.SA.AppCommon;
using Agilent.SA.ApplicationFramework;
using Agilent.SA.Data;
using Agilent.SA.Display;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Serialize;
using Agilent.SA.SystemFramework;
using Agilent.SA.SystemInterfaces;
using Agilent.SA.VisualBasic;
using Agilent.SA.Measurements;
using Agilent.Sa.System;
using Agilent.Sa.SystemBase;
using Keysight.SA.Application.Instrument;
using Agilent.SA.Application;



namespace Agilent.SA.DigitalVideo
{
	internal class DigitalVideoAppMain : ApplicationMainBase
	{
		/// <summary>
		/// Windows Forms and the COM components it uses expect the UI thread to run in a
		/// single-threaded apartment.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			DoMain<DigitalVideoAppMain, DigitalVideoMainForm>(args);
		}
	}
}
