/*
 * Builds the soft-key panel for choosing among the DVB-T, DVB-H and DVB-T2 radio standards, with
 * the three keys bound as a one-of-N group to the "Radio Std" enum parameter. The constructor
 * looks up three parameters, then creates and configures the keys, binds them, and registers
 * value-changed handlers. ConnectEvents reads a DVB-T2 license flag from the platform database to
 * show the DVB-T2 key, and enables keys by the data dictionary's name. A change to Radio Std moves
 * the Selected highlight, while a change to version or transmission mode rewrites the DVB-T2 key's
 * supplemental text.
 */
using System;
using System.Collections;
using System.Resources;
using Keysight.SA.Data;
using DataParameter = Agilent.SA.Serialize.DataParameter;
using ISaveRecallable = Agilent.SA.Serialize.ISaveRecallable;

using Agilent.SA.AppCommon;
using Agilent.SA.Application;
using Agilent.SA.AppFramework;
using DisplayOption = Agilent.SA.AppCommon.DisplayOption;
using Keysight.Sa.Plugin.Data;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Serialize;
using Agilent.SA.Instrument.Shared;

using Agilent.SA.Data;
using Keysight.SA.FactoryService;

using Agilent.SA.DataServices;
using Agilent.SA.Measurements;
using Keysight.SA.Common;
using Keysight.SA.UI.AppFramework;
using Keysight.SA.Messages;

namespace Agilent.SA.DigitalVideo
{
	internal class RadioStdPanelInfo : SoftPanelInfo
	{
		/// <summary>
		/// The DVB-T and DVB-H keys set the standard directly, while the DVB-T2 key is a branch key
		/// that also opens DVBT2PanelInfo.
		/// </summary>
		protected IOneOfNSelectionSoftKeyInfo m_dvbt;
		protected IOneOfNSelectionSoftKeyInfo m_dvbh;
		protected IOneOfNSelectionBranchSoftKeyInfo m_dvbt2;
        /// <summary>
        /// These three may be null after lookup, and both update methods return early in that case.
        /// </summary>
        private IEnumParameter m_RadioStd;
        private IEnumParameter m_T2Version;
        private IEnumParameter m_T2TransMode;

        public RadioStdPanelInfo(IDataDictionary data): base(data)
		{
            m_RadioStd = _dataDictionary.SafeGet<IEnumParameter>("Radio Std");
            m_T2Version = _dataDictionary.SafeGet<IEnumParameter>("Version");
            m_T2TransMode = _dataDictionary.SafeGet<IEnumParameter>("Transmission Mode");
			
            // BindData puts the key fields into a list, so the keys must be created here first.
            InitializeComponent();
			BindData();

            AddEventInfo(m_RadioStd, new EventHandler(RadioStd_ValueChanged), "AfterValueChanged", true);
            // Version and transmission mode share one handler because the DVB-T2 readback text
            // depends on both values.
            AddEventInfo(m_T2Version, new EventHandler(T2VersionMode_ValueChanged), "AfterValueChanged", true);
            AddEventInfo(m_T2TransMode, new EventHandler(T2VersionMode_ValueChanged), "AfterValueChanged", true);
        }
		private void InitializeComponent()
		{
			ResourceManager resMgr = new ResourceManager(typeof(RadioStdPanelInfo));

            // soft panel help
                HelpContext = 31052;

            // KEYS
			m_dvbt = SoftKeyInfoFactory.CreateInstance(m_dvbt);
			m_dvbh = SoftKeyInfoFactory.CreateInstance(m_dvbh);
			m_dvbt2 = SoftKeyInfoFactory.CreateInstance(m_dvbt2);
			
            m_dvbt.ButtonStyle = ImmediateActionStyle.FixedLabel;
            m_dvbt.LabelText1 = resMgr.GetString("DVBTLabelText1");
            m_dvbt.ButtonData = StateFactoryDigitalVideoModeSetup.enumRadioStd.DVBT;
            m_dvbt.Name = "DVB-T";
            m_dvbt.UserEnabled = true;
            m_dvbt.Position = 0;
            m_dvbt.HelpContext = 31058;
			
            m_dvbh.ButtonStyle = ImmediateActionStyle.FixedLabel;
			m_dvbh.LabelText1 = resMgr.GetString("DVBHLabelText1");
            m_dvbh.Name = "DVB-H";
			m_dvbh.UserEnabled = true;
            m_dvbh.ButtonData = StateFactoryDigitalVideoModeSetup.enumRadioStd.DVBH;
			m_dvbh.Position = 1;
			m_dvbh.HelpContext = 31059;

			m_dvbt2.ButtonStyle = BranchStyle.Branch;
			m_dvbt2.KeyState = SoftKeyStates.Normal;
			m_dvbt2.LabelText1 = resMgr.GetString("DVBT2LabelText1");
			m_dvbt2.UserEnabled = true;
            m_dvbt2.ButtonData = StateFactoryDigitalVideoModeSetup.enumRadioStd.DVBT2;
			m_dvbt2.BranchContext = new SoftPanelActivationInfo(typeof(DVBT2PanelInfo));
			m_dvbt2.Position = 2;
            m_dvbt2.HelpContext = 31060;

            //Add Keys to Panel
			this.Add(m_dvbt);	
			this.Add(m_dvbh);
			this.Add(m_dvbt2);	

            Title = resMgr.GetString("Title");
            Name = "Radio Std";
		}
		private void BindData()
		{
            // Each key's ButtonData holds the Radio Std enum value it stands for, which ties a key
            // press to a parameter value.
            OneOfNInfoList relatedInfo = new OneOfNInfoList(new IOneOfNSelectionInfo[] { m_dvbt, m_dvbh, m_dvbt2 });
            relatedInfo.BindParameter = _dataDictionary.SafeGet<IEnumParameter>("Radio Std");            
            OneOfNInfoListCollection.Add(relatedInfo);
		}

        protected override void ConnectEvents()
        {
            base.ConnectEvents();

            // Nothing changes unless the database holds a "DVBT2License" entry, and that entry is
            // cast to bool.
            Hashtable platDB = _dataDictionary.SafeGet<Hashtable>("PlatformDatabase");
            if (platDB.Contains("DVBT2License"))
            {
                m_dvbt2.Visible = (bool)platDB["DVBT2License"];

                // With the license, all three keys are enabled first, then the mode-specific
                // exceptions below turn keys off.
                if ((bool)platDB["DVBT2License"])
                {
                    // if license is present, then enable all softkeys 
                    // and then diable any keys which is not applicable to present mode.
                    m_dvbh.Enabled = true;
                    m_dvbt.Enabled = true;
                    m_dvbt2.Enabled = true;

                    // For example, a dictionary named "EVM" keeps DVB-T and DVB-H enabled and
                    // disables DVB-T2, while "EVMT2" does the reverse, and any other name leaves
                    // all three enabled.
                    if (_dataDictionary.Name.Equals("EVM"))
                    {
                        // DVB-T2 Key not supported for EVM mode  
                        m_dvbt2.Enabled = false;
                    }
                    else if (_dataDictionary.Name.Equals("EVMT2"))
                    {
                        // DVB-T, DVBH soft keys are not supported
                        m_dvbh.Enabled = false;
                        m_dvbt.Enabled = false;
                    }
                }
                else
                {
                    // Without the license, the DVB-T2 key is hidden and its Enabled state is left
                    // as it was.
                    m_dvbh.Enabled = true;
                    m_dvbt.Enabled = true;
                }
            }
        }

        private void RadioStd_ValueChanged(object sender, EventArgs e)
        {
            UpdateKeysState();
        }

        private void T2VersionMode_ValueChanged(object sender, EventArgs e)
        {
            UpdateDVBT2KeyReadback();
        }

        private void UpdateDVBT2KeyReadback()
        {
            if (m_T2Version == null || m_T2TransMode == null)
                return;

            // The text is built from both parameters; for example, V_1_2_1 with SISO gives
            // "[V1.2.1 SISO]". A version outside these three cases leaves the text unchanged.
            switch ((StateFactoryDigitalVideoModeSetup.enumT2Version)m_T2Version.Value)
            {
                case StateFactoryDigitalVideoModeSetup.enumT2Version.V_1_1_1:
                    {
                        // Any transmission mode other than SISO is shown as MISO.
                        if (m_T2TransMode.Value.Equals(StateFactoryDigitalVideoModeSetup.enumT2TransMode.SISO))
                        {
                            m_dvbt2.SupplementalText = "[V1.1.1 SISO]";
                        }
                        else
                        {
                            m_dvbt2.SupplementalText = "[V1.1.1 MISO]";
                        }
                        break;
                    }
                case StateFactoryDigitalVideoModeSetup.enumT2Version.V_1_2_1:
                    {
                        if (m_T2TransMode.Value.Equals(StateFactoryDigitalVideoModeSetup.enumT2TransMode.SISO))
                        {
                            m_dvbt2.SupplementalText = "[V1.2.1 SISO]";
                        }
                        else
                        {
                            m_dvbt2.SupplementalText = "[V1.2.1 MISO]";
                        }                        
                        break;
                    }
                case StateFactoryDigitalVideoModeSetup.enumT2Version.V_1_3_1:
                    {
                        if (m_T2TransMode.Value.Equals(StateFactoryDigitalVideoModeSetup.enumT2TransMode.SISO))
                        {
                            m_dvbt2.SupplementalText = "[V1.3.1 SISO]";
                        }
                        else
                        {
                            m_dvbt2.SupplementalText = "[V1.3.1 MISO]";
                        }
                        break;
                    }
                    
            }
            
        }

        private void UpdateKeysState()
        {
            if (m_RadioStd == null)
                return;

            // Exactly one key is marked Selected, the one matching the current standard, and a
            // value outside the three cases leaves all key states unchanged.
            switch ((StateFactoryDigitalVideoModeSetup.enumRadioStd)m_RadioStd.Value)
            {
                case StateFactoryDigitalVideoModeSetup.enumRadioStd.DVBT:
                    m_dvbt.KeyState = SoftKeyStates.Selected;
                    m_dvbh.KeyState = SoftKeyStates.Normal;
                    m_dvbt2.KeyState = SoftKeyStates.Normal;
                    break;

                case StateFactoryDigitalVideoModeSetup.enumRadioStd.DVBH:
                    m_dvbt.KeyState = SoftKeyStates.Normal;
                    m_dvbh.KeyState = SoftKeyStates.Selected;
                    m_dvbt2.KeyState = SoftKeyStates.Normal;
                    break;

                case StateFactoryDigitalVideoModeSetup.enumRadioStd.DVBT2:
                    m_dvbt.KeyState = SoftKeyStates.Normal;
                    m_dvbh.KeyState = SoftKeyStates.Normal;
                    m_dvbt2.KeyState = SoftKeyStates.Selected;
                    break;
            }
        }
    }
}
