/*
 * Builds a two-key soft panel: a version key that branches to the version selection panel and a
 * rotary transmission-mode key, both bound to data dictionary parameters. Each time the panel
 * becomes active, both keys are enabled or disabled together from the auto-tune flag.
 */
using System;
using System.Resources;

using Agilent.SA.Application;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Drawing;
using Agilent.SA.AppCommon;

using Agilent.SA.Serialize;
using Keysight.SA.Data;

using Agilent.SA.Measurements;


namespace Agilent.SA.DigitalVideo
{
	/// <summary>
	/// Summary description for DVBT2PanelInfo.
	/// </summary>
	internal class DVBT2PanelInfo : SoftPanelInfo
	{
		protected IOneOfNBranchSoftKeyInfo m_version = null;
        protected IRotarySoftKeyInfo m_transMode = null;

        public DVBT2PanelInfo(IDataDictionary data)
			: base(data)
		{
            InitializeComponent();
        }

		private void InitializeComponent()
		{
			// Load the resource instance belonging to this class
			ResourceManager resources = new ResourceManager(typeof(DVBT2PanelInfo));

			// Create Soft Key Infos

			m_version = SoftKeyInfoFactory.CreateInstance(m_version);
			m_transMode = SoftKeyInfoFactory.CreateInstance(m_transMode);

			m_version.ButtonStyle = OneOfNBranchStyle.Small;
			m_version.LabelText1 = resources.GetString("VersionLabelText1");
			m_version.BranchContext = new SoftPanelActivationInfo(typeof(DVBT2VersionPanelInfo));
            m_version.SelectedDataParameter = _dataDictionary.SafeGet<IEnumParameter>("Version");
            m_version.UserEnabled = true;
			m_version.Position = 0;
			m_version.HelpContext = (int)AppHelpLocations.VersionButton;
			
			m_transMode.ButtonStyle = RotaryStyle.Small;
			m_transMode.LabelText1 = resources.GetString("ModeLabelText1");
            m_transMode.LabelText2 = resources.GetString("ModeLabelText2");
			m_transMode.UserEnabled = true;
			m_transMode.Enabled = true;
			m_transMode.SelectedEnumParameter = _dataDictionary.SafeGet<IEnumParameter>("Transmission Mode"); 
			m_transMode.Position = 1;
			m_transMode.HelpContext = (int)AppHelpLocations.TransModeButton;


			// Add SoftKeys to the panel
			Add(m_version);
			Add(m_transMode);

			//
			// DVBT2PanelInfo
			//
			Title = resources.GetString("Title");
			Name = "Mode";
			ActiveContext = new EventHandler(OnActiveContext);
        }


        #region  EVENT  HANDLING
        void OnActiveContext(object sender, EventArgs e)
        {
            // While the "DVB-T2 Auto Tune Flag" is true, both keys are disabled, so version and
            // mode cannot be picked by hand.
            if (_dataDictionary.SafeGet<IBooleanParameter>("DVB-T2 Auto Tune Flag").Value)
            {
                m_version.Enabled = false;
                m_transMode.Enabled = false;
            }
            else
            {
                m_version.Enabled = true;
                m_transMode.Enabled = true;
            }
        }
		#endregion
	}
}
