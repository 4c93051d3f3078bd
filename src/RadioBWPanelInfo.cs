/*
 * Offers six bandwidth selection keys, bound as one one-of-N list to the "Radio BW" parameter. A
 * click selects that key's ButtonData value and returns to the previous panel. The 1.7 MHz and 10
 * MHz keys start with UserEnabled false. On each activation they are enabled only when "Radio Std"
 * is DVBT2.
 */
using System;
using System.Resources;

using Agilent.SA.Application;
using Agilent.SA.InstInterfaces;
using Agilent.SA.AppCommon;

using Agilent.SA.Serialize;
using Keysight.SA.Data;

using Agilent.SA.Measurements;

namespace Agilent.SA.DigitalVideo
{
	/// <summary>
	/// Summary description for RadioBWPanelInfo.
	/// </summary>
	internal class RadioBWPanelInfo : SoftPanelInfo
	{
		protected IOneOfNSelectionSoftKeyInfo m_BW1_7 = null;
		protected IOneOfNSelectionSoftKeyInfo m_BW5 = null;
		protected IOneOfNSelectionSoftKeyInfo m_BW6 = null;
		protected IOneOfNSelectionSoftKeyInfo m_BW7 = null;
		protected IOneOfNSelectionSoftKeyInfo m_BW8 = null;
        protected IOneOfNSelectionSoftKeyInfo m_BW10 = null;

        public RadioBWPanelInfo(IDataDictionary data)
			: base(data)
		{
            InitializeComponent();
            // BindData groups the six key fields, so it has to follow InitializeComponent.
            BindData();
		}

		private void InitializeComponent()
		{
			
			// Load the resource instance belonging to this class
			ResourceManager resources = new ResourceManager(typeof(RadioBWPanelInfo));

			// Set Help Topic ID
			this.HelpContext = (int)AppHelpLocations.RadioBWButton;
						
			// Create SoftKey Infos
			m_BW1_7 = SoftKeyInfoFactory.CreateInstance(m_BW1_7);
			m_BW5 = SoftKeyInfoFactory.CreateInstance(m_BW5);
			m_BW6 = SoftKeyInfoFactory.CreateInstance(m_BW6);
			m_BW7 = SoftKeyInfoFactory.CreateInstance(m_BW7);
			m_BW8 = SoftKeyInfoFactory.CreateInstance(m_BW8);
            m_BW10 = SoftKeyInfoFactory.CreateInstance(m_BW10);

			m_BW1_7.ButtonStyle = ImmediateActionStyle.Regular;
			m_BW1_7.LabelText1 = resources.GetString("BW1_7MHzLabelText1");
			m_BW1_7.Name = "1.7MHz";
			m_BW1_7.UserEnabled = false;
			m_BW1_7.ButtonData = StateFactoryDigitalVideoModeSetup.enumRadioBW.E1700000;
			m_BW1_7.Click = new EventHandler(Key_Clicked);
			m_BW1_7.Position = 0;
			
			m_BW5.ButtonStyle = ImmediateActionStyle.Regular;
			m_BW5.LabelText1 = resources.GetString("BW5MHzLabelText1");
			m_BW5.Name = "5MHz";
			m_BW5.UserEnabled = true;
			m_BW5.ButtonData = StateFactoryDigitalVideoModeSetup.enumRadioBW.E5000000;
			m_BW5.Click = new EventHandler(Key_Clicked);
			m_BW5.Position = 1;

			m_BW6.ButtonStyle = ImmediateActionStyle.Regular;
			m_BW6.LabelText1 = resources.GetString("BW6MHzLabelText1");
			m_BW6.Name = "6MHz";
			m_BW6.UserEnabled = true;
			m_BW6.ButtonData = StateFactoryDigitalVideoModeSetup.enumRadioBW.E6000000;
			m_BW6.Click = new EventHandler(Key_Clicked);
			m_BW6.Position = 2;

			m_BW7.ButtonStyle = ImmediateActionStyle.Regular;
			m_BW7.LabelText1 = resources.GetString("BW7MHzLabelText1");
			m_BW7.Name = "7MHz";
			m_BW7.UserEnabled = true;
			m_BW7.ButtonData = StateFactoryDigitalVideoModeSetup.enumRadioBW.E7000000;
			m_BW7.Click = new EventHandler(Key_Clicked);
			m_BW7.Position = 3;

			m_BW8.ButtonStyle = ImmediateActionStyle.Regular;
			m_BW8.LabelText1 = resources.GetString("BW8MHzLabelText1");
			m_BW8.Name = "8MHz";
			m_BW8.UserEnabled = true;
			m_BW8.ButtonData = StateFactoryDigitalVideoModeSetup.enumRadioBW.E8000000;
			m_BW8.Click = new EventHandler(Key_Clicked);
			m_BW8.Position = 4;

			m_BW10.ButtonStyle = ImmediateActionStyle.Regular;
			m_BW10.LabelText1 = resources.GetString("BW10MHzLabelText1");
			m_BW10.Name = "10MHz";
			m_BW10.UserEnabled = false;
			m_BW10.ButtonData = StateFactoryDigitalVideoModeSetup.enumRadioBW.E10000000;
			m_BW10.Click = new EventHandler(Key_Clicked);
			m_BW10.Position = 5;

			Add(m_BW1_7);
			Add(m_BW5);
			Add(m_BW6);
			Add(m_BW7);
			Add(m_BW8);
            Add(m_BW10);

			//
			// RadioBWPanelInfo
			//
			Title = resources.GetString("Title");
			Name = "Radio BW";
            ActiveContext = new EventHandler(OnActiveContext);

        }

        //
        // Bind Data
        //
        private void BindData()
        {
            // The array order matches key positions 0 to 5.
            OneOfNInfoList oneOfNInfoList = new OneOfNInfoList(new IOneOfNSelectionInfo[] { m_BW1_7, m_BW5, m_BW6, m_BW7, m_BW8, m_BW10});
            oneOfNInfoList.BindParameter = _dataDictionary.SafeGet<IEnumParameter>("Radio BW");
            OneOfNInfoListCollection.Add(oneOfNInfoList);
        }


		public IOneOfNSelectionSoftKeyInfo BW1_7Button {get {return m_BW1_7;}}
		public IOneOfNSelectionSoftKeyInfo BW5Button {get {return m_BW5;}}
		public IOneOfNSelectionSoftKeyInfo BW6Button {get {return m_BW6;}}
		public IOneOfNSelectionSoftKeyInfo BW7Button {get {return m_BW7;}}
		public IOneOfNSelectionSoftKeyInfo BW8Button {get {return m_BW8;}}
        public IOneOfNSelectionSoftKeyInfo BW10Button { get { return m_BW10; } }

		#region  EVENT  HANDLING
        void OnActiveContext(object sender, EventArgs e)
        {
            // Example: with Radio Std set to DVBH, the 1.7 MHz and 10 MHz keys are disabled, while
            // the 5, 6, 7 and 8 MHz keys are not touched here.
            if (_dataDictionary.SafeGet<IEnumParameter>("Radio Std").Value.Equals(StateFactoryDigitalVideoModeSetup.enumRadioStd.DVBT2))
            {
                m_BW1_7.Enabled = true;
                m_BW10.Enabled = true;
            }
            else
            {
                m_BW1_7.Enabled = false;
                m_BW10.Enabled = false;
            }
        }

		//
		// Pop the panel when a key is clicked
		//
		private void Key_Clicked(object sender, System.EventArgs e)
		{
			Previous();
		}
		#endregion
	}
}
