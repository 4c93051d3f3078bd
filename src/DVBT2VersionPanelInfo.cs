/*
 * Presents one selection key per T2 version, grouped into a one-of-N list bound to the "Version"
 * parameter. A click selects that key's ButtonData value and then returns to the previous panel.
 * When events are connected, license entries in the platform database decide which keys are
 * enabled or shown.
 */
using System;
using System.Resources;
using System.Collections;

using Agilent.SA.Application;
using Agilent.SA.InstInterfaces;
using Agilent.SA.AppCommon;
using Agilent.SA.Display;
using Agilent.SA.Drawing;
using Agilent.SA.VisualBasic;

using Agilent.SA.Measurements;
using Keysight.SA.Data;
using Agilent.SA.Serialize;

namespace Agilent.SA.DigitalVideo
{
	/// <summary>
	/// Description of DVBT2VersionPanelInfo.
	/// </summary>
	internal class DVBT2VersionPanelInfo : SoftPanelInfo
	{
		protected IOneOfNSelectionSoftKeyInfo _Version111;
        protected IOneOfNSelectionSoftKeyInfo _Version121;
        protected IOneOfNSelectionSoftKeyInfo _Version131;

		public DVBT2VersionPanelInfo(IDataDictionary data)
			: base(data)
		{
			InitializeComponent();
			// BindData reads the three key fields, so it must run after InitializeComponent has
			// created them.
			BindData();
		}

		private void InitializeComponent()
		{
			ResourceManager resource = new ResourceManager(typeof(DVBT2VersionPanelInfo));
			HelpContext = (int)AppHelpLocations.VersionButton;
			
			_Version111 = SoftKeyInfoFactory.CreateInstance(_Version111);
            _Version121 = SoftKeyInfoFactory.CreateInstance(_Version121);
            _Version131 = SoftKeyInfoFactory.CreateInstance(_Version131);

            _Version111.ButtonStyle = ImmediateActionStyle.SmallTextSoftKey;
            _Version111.LabelText1 = resource.GetString("VersionLabelText1");
            _Version111.LabelText2 = resource.GetString("Version111LabelText2");
            _Version111.Name = "Version 1.1.1";
            _Version111.UserEnabled = true;
            _Version111.ButtonData = StateFactoryDigitalVideoModeSetup.enumT2Version.V_1_1_1;
            _Version111.Click = new EventHandler(Key_Clicked);
            _Version111.Position = 0;

            _Version121.ButtonStyle = ImmediateActionStyle.SmallTextSoftKey;
            _Version121.LabelText1 = resource.GetString("VersionLabelText1");
            _Version121.LabelText2 = resource.GetString("Version121LabelText2");
            _Version121.Name = "Version 1.2.1";
            _Version121.UserEnabled = true;
            _Version121.ButtonData = StateFactoryDigitalVideoModeSetup.enumT2Version.V_1_2_1;
            _Version121.Click = new EventHandler(Key_Clicked);
            _Version121.Position = 1;

            _Version131.ButtonStyle = ImmediateActionStyle.SmallTextSoftKey;
            _Version131.LabelText1 = resource.GetString("VersionLabelText1");
            _Version131.LabelText2 = resource.GetString("Version131LabelText2");
            _Version131.Name = "Version 1.3.1";
            _Version131.UserEnabled = true;
            _Version131.ButtonData = StateFactoryDigitalVideoModeSetup.enumT2Version.V_1_3_1;
            _Version131.Click = new EventHandler(Key_Clicked);
            _Version131.Position = 2;
			
            Add(_Version111);
            Add(_Version121);
            Add(_Version131);

			// Main panel -----------
			Title = resource.GetString("Title");
			Name = "Version";
		}

		private void BindData()
		{
			OneOfNInfoList oneOfNInfoList = new OneOfNInfoList(new IOneOfNSelectionInfo[] { _Version111, _Version121, _Version131 });
			oneOfNInfoList.BindParameter = _dataDictionary.SafeGet<IEnumParameter>("Version");
			OneOfNInfoListCollection.Add(oneOfNInfoList);
        }

        /// <summary>
        /// With "DVBT2License" true, keys 1.1.1 and 1.2.1 are enabled except in the "EVM"
        /// dictionary. With it false they are disabled, and with no such entry they are left as
        /// they were. Key 1.3.1 is disabled here in every case and is shown only when
        /// "DVBT2LiteLicense" exists and is true.
        /// </summary>
        protected override void ConnectEvents()
        {
            base.ConnectEvents();

            Hashtable vg = _dataDictionary.SafeGet<Hashtable>("PlatformDatabase");
            if (vg.Contains("DVBT2License"))
            {
                if ((bool)vg["DVBT2License"])
                {
                    _Version111.Enabled = true;
                    _Version121.Enabled = true;

                    if (_dataDictionary.Name.Equals("EVM"))
                    {
                        _Version111.Enabled = false;
                        _Version121.Enabled = false;
                    }
                    else if (_dataDictionary.Name.Equals("EVMT2"))
                    {
                        _Version111.Enabled = true;
                        _Version121.Enabled = true;
                    }
                }
                else
                {
                    _Version111.Enabled = false;
                    _Version121.Enabled = false;
                }
            }
            _Version131.Enabled = false;
            if (vg.Contains("DVBT2LiteLicense"))
                _Version131.Visible = (bool)vg["DVBT2LiteLicense"];
            else
                _Version131.Visible = false;
            
        }
 
		/// <summary>
		/// Bring back the previous soft-key panel when a key is clicked.
		/// </summary>
		private void Key_Clicked(object sender, EventArgs e)
		{
			Previous();
		}
	}
}
