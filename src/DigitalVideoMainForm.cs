/*
 * Main window that starts the DigitalVideo application once the form has loaded and supplies that
 * application's display view. CreateView builds the display from the X instrument style and the
 * application held in _theApp.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Agilent.SA.AppCommon;
using Agilent.SA.Application;
using Agilent.SA.Drawing;
using Agilent.SA.Display;
using Agilent.SA.InstInterfaces;
using Agilent.Sa.SystemBase;

namespace Agilent.SA.DigitalVideo
{
	/// <summary>
	/// Main form of the Digital Video application.
	/// </summary>
	internal class DigitalVideoMainForm : ApplicationFormBase
	{		
		#region implement the abstract methods

        public DigitalVideoMainForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			Start<DigitalVideoApplication>("DigitalVideo");
        }

		protected override void CreateView()
		{
			_theAppView = new DigitalVideoAppDisplay(InstrumentStyle.X, _theApp);
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			// The component container is disposed only on an explicit dispose; when disposing is
			// false, only the base cleanup runs.
			if( disposing )
			{
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private System.ComponentModel.IContainer components = null;

		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Text = "DigitalVideoMainForm";
		}
	}
}
