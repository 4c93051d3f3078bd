/*
 * Extends the mode setup panel with Radio Std and Radio BW branch keys and a restore-defaults
 * action, and keeps the Radio Std key's readback text current. The constructor looks up the "Radio
 * Std", "Version" and "Transmission Mode" parameters and subscribes to their changes. Those
 * handlers and panel activation all call UpdateRadioStdKeyReadback, which rebuilds the text from
 * the current values. Restore defaults asks the state manager for a mode preset.
 */
using System;
using System.Resources;

using Agilent.SA.Application;
using Agilent.SA.InstInterfaces;
using Agilent.SA.AppCommon;

using Keysight.SA.Data;
using Agilent.SA.Serialize;
using Agilent.SA.Measurements;

namespace Agilent.SA.DigitalVideo
{
	/// <summary>
	/// Description of Mode Setup panel.
	/// </summary>
	public class DigitalVideoModeSetupPanelInfo : ModeSetupPanelBaseInfo
	{
		protected IOneOfNBranchSoftKeyInfo m_RadioStd = null;
		protected IOneOfNBranchSoftKeyInfo m_RadioBW = null;

        private IEnumParameter m_dataRadioStd = null;
        private IEnumParameter m_dataT2Version = null;
        private IEnumParameter m_T2TransMode = null;

		public DigitalVideoModeSetupPanelInfo(IDataDictionary data)
			: base(data)
		{
            // Each parameter is subscribed to only if the dictionary returned it. A missing one
            // leaves its field null, which UpdateRadioStdKeyReadback checks for Radio Std and
            // Version.
            m_dataRadioStd = _dataDictionary.SafeGet<IEnumParameter>("Radio Std");
            if (m_dataRadioStd != null)
                m_dataRadioStd.ValueChanged += new EventHandler(RadioStd_ValueChanged);

            m_dataT2Version = _dataDictionary.SafeGet<IEnumParameter>("Version");
            if (m_dataT2Version != null)
                m_dataT2Version.ValueChanged += new EventHandler(T2VersionMode_ValueChanged);

            m_T2TransMode = _dataDictionary.SafeGet<IEnumParameter>("Transmission Mode");
            if (m_T2TransMode != null)
                m_T2TransMode.ValueChanged += new EventHandler(T2VersionMode_ValueChanged);

            ActiveContext = new EventHandler(OnActivated);
		}

		/// <summary>
		/// base.InitializeComponent runs first, and only then is the restore-defaults key's Click
		/// set to this panel's handler.
		/// </summary>
		protected override void InitializeComponent()
		{
			base.InitializeComponent();
			RestoreModeDefaultsButton.Click = new EventHandler(OnRestoreModeDefaults_Button);
			
			// Set Help Topic ID
			HelpContext = (int)AppHelpLocations.ModeSetup;

			// Load the resource instance belonging to this class
			ResourceManager resources = new ResourceManager(typeof(DigitalVideoModeSetupPanelInfo));

			// Create Soft Key Infos
			m_RadioStd = SoftKeyInfoFactory.CreateInstance(m_RadioStd);
			m_RadioBW = SoftKeyInfoFactory.CreateInstance(m_RadioBW);
			
			// Radio Std
			m_RadioStd.ButtonStyle = OneOfNBranchStyle.Regular;
			m_RadioStd.LabelText1 = resources.GetString("RadioStdLabelText1");
			m_RadioStd.BranchContext = new SoftPanelActivationInfo(typeof(RadioStdPanelInfo));
			m_RadioStd.SelectedDataParameter = _dataDictionary.SafeGet<IEnumParameter>("Radio Std");
			m_RadioStd.Position = 0;
			m_RadioStd.HelpContext = (int)AppHelpLocations.RadioStdButton;

			// Radio BW
			m_RadioBW.ButtonStyle = OneOfNBranchStyle.Small;
			m_RadioBW.LabelText1 = resources.GetString("RadioBWLabelText1");
			m_RadioBW.BranchContext = new SoftPanelActivationInfo(typeof(RadioBWPanelInfo));
			m_RadioBW.SelectedDataParameter = _dataDictionary.SafeGet<IEnumParameter>("Radio BW");
			m_RadioBW.Position = 1;
			m_RadioBW.HelpContext = (int)AppHelpLocations.RadioBWButton;

			// Add SoftKeys to the panel
			this.Add(m_RadioStd);
			this.Add(m_RadioBW);

			//
			// DigitalVideoModeSetupPanelInfo
			//
			Title = resources.GetString("Title");
			Name = "Mode Setup";
		}
		public IOneOfNBranchSoftKeyInfo RadioStdButton {get {return m_RadioStd;}}
		public IOneOfNBranchSoftKeyInfo RadioBWButton {get {return m_RadioBW;}}


		#region EVENT HANDLING =================================================

		/// <summary>
		/// The preset runs only when AppHelpProvider.State is false, so a press in the other state
		/// does nothing. A missing state manager is also skipped.
		/// </summary>
		private void OnRestoreModeDefaults_Button(object sender, EventArgs e)
		{
			if (!AppHelpProvider.State)
			{
				IStateManager stateMgr = InstrumentServiceProvider.GetService<IStateManager>();
				if (stateMgr != null)
					stateMgr.Preset(PresetType.Mode);
			}
		}

        private void OnActivated(object sender, EventArgs ea)
        {
            UpdateRadioStdKeyReadback();
        }

        private void RadioStd_ValueChanged(object sender, EventArgs e)
        {
            UpdateRadioStdKeyReadback();
        }

        private void T2VersionMode_ValueChanged(object sender, EventArgs e)
        {
            UpdateRadioStdKeyReadback();
        }

        /// <summary>
        /// Readback1 names the standard. Readback2 is cleared for DVBT and DVBH, and for DVBT2 it
        /// shows the version and SISO or MISO. Any standard value not listed gets the DVBT text.
        /// Example: DVBT2 with version V_1_2_1 and mode SISO gives "DVBT2" over "[V1.2.1 SISO]".
        /// Any transmission mode other than SISO is shown as MISO.
        /// </summary>
        private void UpdateRadioStdKeyReadback()
        {
            if (m_dataRadioStd == null)
                return;

            switch ((StateFactoryDigitalVideoModeSetup.enumRadioStd)m_dataRadioStd.Value)
            {
                case StateFactoryDigitalVideoModeSetup.enumRadioStd.DVBT:
                default:
                    m_RadioStd.Readback1 = "DVBT";
                    m_RadioStd.Readback2 = null;
                    return;
                case StateFactoryDigitalVideoModeSetup.enumRadioStd.DVBH:
                    m_RadioStd.Readback1 = "DVBH";
                    m_RadioStd.Readback2 = null;
                    return;
                case StateFactoryDigitalVideoModeSetup.enumRadioStd.DVBT2:
                    // If the Version parameter is missing, DVBT2 leaves both readbacks unchanged.
                    if (m_dataT2Version != null)
                    {
                        switch ((StateFactoryDigitalVideoModeSetup.enumT2Version)m_dataT2Version.Value)
                        {
                            case StateFactoryDigitalVideoModeSetup.enumT2Version.V_1_1_1:
                            // An unlisted version value is shown as V1.1.1.
                            default:
                                m_RadioStd.Readback1 = "DVBT2";
                                if (m_T2TransMode.Value.Equals(StateFactoryDigitalVideoModeSetup.enumT2TransMode.SISO))
                                    m_RadioStd.Readback2 = "[V1.1.1 SISO]";
                                else
                                    m_RadioStd.Readback2 = "[V1.1.1 MISO]";
                                break;
                            case StateFactoryDigitalVideoModeSetup.enumT2Version.V_1_2_1:
                                m_RadioStd.Readback1 = "DVBT2";
                                if (m_T2TransMode.Value.Equals(StateFactoryDigitalVideoModeSetup.enumT2TransMode.SISO))
                                    m_RadioStd.Readback2 = "[V1.2.1 SISO]";
                                else
                                    m_RadioStd.Readback2 = "[V1.2.1 MISO]";
                                break;
                            case StateFactoryDigitalVideoModeSetup.enumT2Version.V_1_3_1:
                                m_RadioStd.Readback1 = "DVBT2";
                                if (m_T2TransMode.Value.Equals(StateFactoryDigitalVideoModeSetup.enumT2TransMode.SISO))
                                    m_RadioStd.Readback2 = "[V1.3.1 SISO]";
                                else
                                    m_RadioStd.Readback2 = "[V1.3.1 MISO]";
                                break;
                        }
                    }
                    return;
            }
        }
		#endregion
	}
}
