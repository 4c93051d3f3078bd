using System;
using System.Collections;
using System.Windows.Forms;
using Agilent.SA.Application;
using Agilent.SA.Application.ResourceCatalog.files.Common;
using Agilent.SA.DigitalVideo.Properties;
using Agilent.SA.DigitalVideo.ScpiCommands;
using Agilent.SA.InstInterfaces;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.Measurements;
using Agilent.SA.Measurements.Acpr;
using Agilent.SA.Measurements.Ccdf;
using Agilent.SA.Measurements.ChannelPower;
using Agilent.SA.Measurements.EVMDigitalVideoMeasurement;
using Agilent.SA.Measurements.MonitorSpectrum;
using Agilent.SA.Measurements.Sem;
using Agilent.SA.Measurements.SpuriousEmission;
using Agilent.SA.Measurements.T2EVMMeasurement;
using Agilent.SA.Measurements.Waveform;
using Agilent.SA.Serialize;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Common.DR;
using Keysight.Ccl.Api;
using Keysight.Ccl.Api.UI;
using Keysight.Ccl.Api.UI.Scpi;
using Keysight.Ccl.Api.UI.UIAdapters;
using Keysight.NativeMemory.Arrays;
using Keysight.SA.Data;
using Xsa.Measurement.Core;

namespace Agilent.SA.DigitalVideo
{
    using LogicalLicenseInterfaces;

    /// <summary>
    /// Class defines the digital video application.
    /// </summary>
    public partial class DigitalVideoApplication : ApplicationBase, IIQCaptureApplication
    {
        public const int MAX_NUM_OF_TRACE_INDEX = 50;

        public const double DIVS_TO_CENTER_FREQ_STEP = 1000.0;
        public const double MAX_CENTER_FREQ_STEP = 1E9;
        public const double MIN_CENTER_FREQ_STEP = 1000.0;

        public const double STEP_CENTER_FREQ_STEP = 10000;
        public const double RPG_CENTER_FREQ_STEP = 1000.0;

        private const string DVBNamePrefix = "DigitalVideo.";

        private Hashtable m_platformDBItems;
        private IDataDictionary m_data;

        /// <summary>
        /// Common state factory of the DVB channel number and frequency parameters
        /// </summary>
        private DVBCommonStateFactory m_chanNumScpiUI;

        public delegate void DoCurrentMeasToCaptureBufferDelegate();

        private CommonPreselectorCenter m_commonPreselCenter;

        private ScpiTree m_tree;

        private const double _TriggerDelayMin = -0.15;
        private const double _TriggerDelayMax = 0.5;
        private const double _TriggerDelayDef = 1e-06;

        protected ITimeParameter m_periodicTimerOffsetMUISave;
        private IEnumParameter m_extGainValueSelect;
        private IEnumParameter m_optAttenMinClip;
        private YAxisUnitsStateFactory m_yAxisUnitStateFactory;

        private DigitalVideoCcdf m_ccdfMeasurement;
        private DigitalVideoChpMeasurement m_chpMeasurement;
        private DigitalVideoWaveform m_waveformMeasurement;
        private DigitalVideoMonitorSpectrum m_spectrumMeasurement;
        private EVMDigitalVideoMeasurement m_evmMeasurement;
        private T2EVMMeasurement m_T2evmMeasurement;
        private DigitalVideoAcpr m_acprMeasurement;
        private DigitalVideoSpuriousEmission m_spuriousEmissionMeas;
        private DigitalVideoSem m_semMeasurement;

        private IOnOffParameter m_noiseFloorExtension;
        private NoiseReducParamEvents m_noiseReducParamEvents;
        private CalcDataCompPeak m_calcDataCompPeak;
        private CalcClimitsFail m_calcClimitsFail;
        private IBooleanParameter m_calcClimitsFailResult;
        private IEnumParameter m_dataSource;
        private ImmediateAction m_currentMeasToCaptureBuffer;
        private IBooleanParameter m_isCaptureBufferValid;
        private ImmediateAction m_preselectorCenter;

        #region IIQCaptureApplication Members
        public SingleArray CaptureBuffer { get; set; }
        public Hashtable IQDataTable { get; set; }
        #endregion

        #region constructor

        public DigitalVideoApplication()
        {
            this.ApplicationName = "DigitalVideo";
            this.HelpContext = 3587;

            InitializeComponent();
            InitializeEvents();
            InitializeModeParams();
        }

        #endregion

        /// <summary>
        /// Initializes the application and its measurements.
        /// </summary>
        public override void Initialize(IApplicationInfo appInfo, string measName)
        {
            // The base class must be initialised first, because everything below relies on its
            // data dictionary, SCPI extender and measurement list.
            base.Initialize(appInfo, measName);

            // Measurements addition and initialization.
            AssemblySettings settings = new AssemblySettings();
            string factoryPort = settings["macFactoryPort"];
            string factoryHost = settings["macFactoryHost"];
            string factoryMode = settings["macFactoryMode"];
            string assemblyVersion = settings["ApplicationVersion"];

            // Platform data and licence state are read before any measurement is added, so the
            // licence flags already exist when SCPI and presets are set up.
            GetPlatformInformation();

            // Disposing the manager at the end of the block is what commits the added factory; the
            // y-axis factory is kept in a field because AddScpi later adds its SCPI.
            using (StateFactoryManager factoryManager = new StateFactoryManager(this.DataDictionary, this.ScpiExtender))
            {
                this.m_yAxisUnitStateFactory = new YAxisUnitsStateFactory(DataDictionary);
                factoryManager.Add(this.m_yAxisUnitStateFactory, true);
            }

            // The order of these calls only sets the order of measurements in the list. The
            // spectrum measurement is the default, so it must exist before
            // SetDefaultOrSelectedMeasurement runs.
            this.AddChannelPower(assemblyVersion);
            this.AddAcpr(assemblyVersion);
            this.AddCcdf(assemblyVersion);
            this.AddSem(assemblyVersion);
            this.AddEVM(assemblyVersion);
            this.AddT2EVM(assemblyVersion);
            this.AddSpuriousEmission(assemblyVersion);
            this.AddMonitorSpectrum(assemblyVersion);
            this.AddWaveform(assemblyVersion);

            this.SetDefaultOrSelectedMeasurement(this.m_spectrumMeasurement, measName);

            IDataContainer dataContainer = this;
            // m_data has to be set here, before ConfParameterSharing, InitializeDataObjectByMode
            // and AddDependencyInfos, because CorrectionStateDepInfo and the lookups below read
            // it.
            this.m_data = dataContainer.DataDictionary;

            DataCollector.Collect(m_calcClimitsFail, this, false, this.ScpiExtender);
            ConfParameterSharing();

            this.InitializeDataObjectByMode();

            // Add cross parameter depenency information to Dependency Resolver.
            this.AddDependencyInfos();

            // The resolver is initialised only after every dependency has been added. Anything
            // added later would not take part in this initialisation.
            this.DependencyResolver.Init();
            // This reads back the result parameter that CalcClimitsFail registered when
            // DataCollector collected it above.
            this.m_calcClimitsFailResult = this.m_data.SafeGet<IBooleanParameter>("Calculate Climits Fail");

            // Subscribe for measurement swapped event if required.
            this.MeasurementSwappedEvent += new EventHandler(this.MeasurementSwitched);
        }

        /// <summary>
        /// Add AcprMeasurement
        /// </summary>
        private void AddAcpr(string appVer)
        {
            var config = this.CreateMeasConfig();
            // The ACPR and SEM constructors take extra counts (12 and 6); they are passed through
            // unchanged.
            this.m_acprMeasurement = new DigitalVideoAcpr(this, config, MeasMode.DVBT, 12);
            this.m_acprMeasurement.ConstructRelationWithMac(DVBNamePrefix + appVer);
            this.m_acprMeasurement.SetupHandler(disableConditionalComp: false, disableRepeatedTracesUpdate: true, compositeReferenceLevel: 0, isDutyFactorRequired: false, dutyFactorType: OnOffAuto.OFF);
            this.AddMeasurement(this.m_acprMeasurement);
        }

        /// <summary>
        /// Add CcdfMeasurement
        /// </summary>
        private void AddCcdf(string appVer)
        {
            var config = this.CreateIqMeasConfig();
            // Only CCDF turns on aux wideband support on top of the I/Q configuration.
            config.SupportAuxWB = true;
            this.m_ccdfMeasurement = new DigitalVideoCcdf(this, config, MeasMode.DVBT);
            this.m_ccdfMeasurement.ConstructRelationWithMac(DVBNamePrefix + appVer);
            this.AddMeasurement(this.m_ccdfMeasurement);
        }

        /// <summary>
        /// Add SpuriousEmissionMeasurement
        /// </summary>
        private void AddSpuriousEmission(string appVer)
        {
            var config = this.CreateMeasConfig();
            this.m_spuriousEmissionMeas = new DigitalVideoSpuriousEmission(this, config, MeasMode.DVBT);
            this.m_spuriousEmissionMeas.ConstructRelationWithMac(DVBNamePrefix + appVer);
            this.m_spuriousEmissionMeas.SetupHandler(disableConditionalComp: false, disableRepeatedTracesUpdate: true, compositeReferenceLevel: 0, isDutyFactorRequired: false, dutyFactorType: OnOffAuto.OFF);
            this.AddMeasurement(this.m_spuriousEmissionMeas);
        }

        /// <summary>
        /// Add SemMeasurement
        /// </summary>
        private void AddSem(string appVer)
        {
            var config = this.CreateMeasConfig();
            this.m_semMeasurement = new DigitalVideoSem(this, config, MeasMode.DVBT, 6);
            this.m_semMeasurement.ConstructRelationWithMac(DVBNamePrefix + appVer);
            this.m_semMeasurement.SetupHandler(disableConditionalComp: false, disableRepeatedTracesUpdate: true, compositeReferenceLevel: 0, isDutyFactorRequired: false, dutyFactorType: OnOffAuto.OFF);
            this.AddMeasurement(this.m_semMeasurement);
        }

        /// <summary>
        /// Add ChpMeasurement
        /// </summary>
        private void AddChannelPower(string appVer)
        {
            var config = this.CreateMeasConfig();
            this.m_chpMeasurement = new DigitalVideoChpMeasurement(this, config, MeasMode.DVBT);
            this.m_chpMeasurement.ConstructRelationWithMac(DVBNamePrefix + appVer);
            this.m_chpMeasurement.SetupHandler(disableConditionalComp: false, disableRepeatedTracesUpdate: true, compositeReferenceLevel: 0, isDutyFactorRequired: false, dutyFactorType: OnOffAuto.OFF);
            this.AddMeasurement(this.m_chpMeasurement);
        }

        /// <summary>
        /// Add WaveformMeasurement
        /// </summary>
        private void AddWaveform(string appVer)
        {
            var config = this.CreateWaveformMeasConfig();
            this.m_waveformMeasurement = new DigitalVideoWaveform(this, config);
            this.m_waveformMeasurement.ConstructRelationWithMac(DVBNamePrefix + appVer);
            this.AddMeasurement(this.m_waveformMeasurement);
        }

        /// <summary>
        /// Add SpectrumMeasurement
        /// </summary>
        private void AddMonitorSpectrum(string appVer)
        {
            var config = this.CreateMeasConfig();
            this.m_spectrumMeasurement = new DigitalVideoMonitorSpectrum("SPEC", this, config);
            this.m_spectrumMeasurement.ConstructRelationWithMac(DVBNamePrefix + appVer);
            this.AddMeasurement(this.m_spectrumMeasurement);
        }

        /// <summary>
        /// Add EVMMeasurement
        /// </summary>
        private void AddEVM(string appVer)
        {
            var config = this.CreateIqMeasConfig();
            // The EVM and T2 EVM measurements both take I/Q configurations; which one is usable
            // depends on the radio standard and the DVB-T2 licence.
            this.m_evmMeasurement = new EVMDigitalVideoMeasurement("EVM", this, config);
            this.m_evmMeasurement.ConstructRelationWithMac(DVBNamePrefix + appVer);
            this.AddMeasurement(this.m_evmMeasurement);
        }

        /// <summary>
        /// Add T2 EVMMeasurement
        /// </summary>
        private void AddT2EVM(string appVer)
        {
            var config = this.CreateIqMeasConfig();
            this.m_T2evmMeasurement = new T2EVMMeasurement("EVMT2", this, config);

            this.m_T2evmMeasurement.ConstructRelationWithMac(DVBNamePrefix + appVer);
            this.AddMeasurement(this.m_T2evmMeasurement);
        }

        /// <summary>
        /// This is the base configuration shared by the swept measurements: a 75 ohm RF2 input and
        /// amplitude corrections.
        /// </summary>
        private MeasConfig CreateMeasConfig()
        {
            MeasConfig config = new MeasConfig();
            config.Support_RF2_Input_75ohm = true;
            config.SupportAmpcor = true;
            return config;
        }

        /// <summary>
        /// This adds baseband I/Q input on top of the base configuration, for measurements that can
        /// run from I/Q data.
        /// </summary>
        private MeasConfig CreateIqMeasConfig()
        {
            MeasConfig config = this.CreateMeasConfig();
            config.SupportBBIQ = true;
            return config;
        }

        /// <summary>
        /// The waveform measurement needs its own configuration type, so these two flags are
        /// repeated here instead of reusing CreateMeasConfig.
        /// </summary>
        private WaveformMeasConfig CreateWaveformMeasConfig()
        {
            WaveformMeasConfig config = new WaveformMeasConfig();
            config.Support_RF2_Input_75ohm = true;
            config.SupportAmpcor = true;
            return config;
        }

        /// <summary>
        /// Add state dependencies
        /// </summary>
        protected virtual void AddDependencyInfos()
        {
            // AMPCOR dependencies
            this.DependencyResolver.Add(new PureSuperiorDepInfo(this.DataDictionary, "AmpcorTableEditorState", false));
            // CorrectionStateDepInfo reads m_data, so this method must run only after Initialize
            // has assigned it.
            this.DependencyResolver.Add(new CorrectionStateDepInfo(this.m_data));
            this.DependencyResolver.Add(new PureSuperiorDepInfo(this.DataDictionary, "AmpcorApplyCorrections", false));
            this.DependencyResolver.Add(new PureSuperiorDepInfo(this.DataDictionary, "AmpcorAntennaUnit", false));
            this.DependencyResolver.Add(new AntennaUnitDepInfo(this.DataDictionary));

            this.DependencyResolver.Add(new VideoPresetEventDepInfo(this)); // video trigger preset
            this.DependencyResolver.Add(new YAxisUnitAntennaDepInfo(this, this.DataDictionary)); // y-axis default unit
        }

        /// <summary>
        /// Do current measurement to capture buffer.
        /// </summary>
        public void DoCurrentMeasToCaptureBuffer()
        {
            // Only measurements that implement IIQCaptureMeasurement can fill the buffer. For any
            // other measurement this method does nothing, and the valid flag is left as it was.
            IIQCaptureMeasurement captureMeasurement = this.CurrentMeasurement as IIQCaptureMeasurement;
            if (captureMeasurement != null)
            {
                captureMeasurement.StoreRawdataToCaptureBuffer();
                this.UpdateStatusForCaptureBuffer();
            }
        }

        /// <summary>
        /// Update status for capture buffer
        /// </summary>
        public void UpdateStatusForCaptureBuffer()
        {
            // The buffer counts as valid only when it exists and holds at least one sample. A null
            // or empty buffer reports false.
            this.m_isCaptureBufferValid.Value = this.CaptureBuffer != null && this.CaptureBuffer.Length > 0;
        }

        /// <summary>
        /// Switching measurements resets the limit-fail result to true. The data source can only be
        /// chosen for I/Q capture measurements; any other measurement is forced back to the RF feed
        /// and the selector is locked.
        /// </summary>
        private void MeasurementSwitched(object sender, EventArgs e)
        {
            this.m_calcClimitsFailResult.Value = true;
            if (CurrentMeasurement is IIQCaptureMeasurement)
            {
                this.m_dataSource.Enabled = true;
            }
            else
            {
                this.m_dataSource.Value = DataSourceSoapp.FEED_RF;
                this.m_dataSource.Enabled = false;
            }
        }

        private void DataDictionary_Presetted(object sender, EventArgs e)
        {
            // A PreampMaxFreq of 0 means the platform reports no internal preamp, so both preamp
            // controls are disabled on preset.
            double frequencyMax = (double)m_platformDBItems["PreampMaxFreq"];
            bool hasPreamp = true;
            if (frequencyMax == 0)
            {
                hasPreamp = false;
            }

            var internalPreamp = this.m_data.SafeGet<IBooleanParameter>("Internal Preamp");
            var internalPreampBand = this.m_data.SafeGet<IEnumParameter>("Internal Preamp Band");
            if (!hasPreamp)
            {
                internalPreamp.Enabled = false;
                internalPreampBand.Enabled = false;
                // The unavailable case uses the English text, while the available case uses the
                // localised message.
                internalPreamp.DisabledErrorMessage = ApplicationResourceHelper.GetEnglishMessage(CommonResources.ELE_ExtBoard_INT_Preamp_available);
                internalPreampBand.DisabledErrorMessage = ApplicationResourceHelper.GetEnglishMessage(CommonResources.ELE_ExtBoard_INT_Preamp_available);
            }
            else
            {
                internalPreamp.DisabledErrorMessage = ApplicationResourceHelper.GetMessage(CommonResources.ELE_ExtBoard_INT_Preamp);
                internalPreampBand.DisabledErrorMessage = ApplicationResourceHelper.GetMessage(CommonResources.ELE_ExtBoard_INT_Preamp);
            }
        }

        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_calcClimitsFail = new CalcClimitsFail(this);
            this.m_calcClimitsFail.InitializeDataObject();

            this.m_calcDataCompPeak = new CalcDataCompPeak(MAX_NUM_OF_TRACE_INDEX, true, this);

            m_dataSource = new EnumParameter<DataSourceSoapp>(true, null);
            m_dataSource.Key = "DataSource";
            m_dataSource.DefaultValue = DataSourceSoapp.FEED_RF;
            m_dataSource.Value = m_dataSource.DefaultValue;
            m_dataSource.SaveRecallType = SaveRecallType.Setting;
            this.DataDictionary.Add("DataSource", m_dataSource);
            this._scpiExtender.SetScpiCommand(m_dataSource, "[:SENSe]:FEED:DATA");
            this._scpiExtender.SetScpiQuery(m_dataSource, "[:SENSe]:FEED:DATA");
            this._scpiExtender.SetScpiAlias(m_dataSource, "[:SENSe]:FEED:SOURce", true, true);

            m_isCaptureBufferValid = new BooleanParameter();
            m_isCaptureBufferValid.Key = "IsCaptureBufferValid";
            m_isCaptureBufferValid.DefaultValue = false;
            m_isCaptureBufferValid.Value = m_isCaptureBufferValid.DefaultValue;
            m_isCaptureBufferValid.SaveRecallType = SaveRecallType.None;

            m_currentMeasToCaptureBuffer = new ImmediateAction();
            this.DataDictionary.Add("Current Meas To Capture Buffer", m_currentMeasToCaptureBuffer);
            m_currentMeasToCaptureBuffer.Executed += (sender, e) => this.DoCurrentMeasToCaptureBuffer();
            this._scpiExtender.SetImmediateActionCommand(m_currentMeasToCaptureBuffer, "[:SENSe]:FEED:DATA:STORe");
            this._scpiExtender.SetImmediateActionCommand(m_currentMeasToCaptureBuffer, "[:SENSe]:FEED:SOURce:STORe");

            m_optAttenMinClip = new EnumParameter<PowRfRangeOptCommandType>(true, null);
            m_optAttenMinClip.DefaultValue = PowRfRangeOptCommandType.ATTenuation;
            m_optAttenMinClip.DisabledErrorMessage = ApplicationStrings.CLIP_DigitalVideoPreAdjustAtten;
            m_optAttenMinClip.FormatProvider = null;
            m_optAttenMinClip.Key = "Optimize Mechanical Atten Range";
            m_optAttenMinClip.Value = m_optAttenMinClip.DefaultValue;
            m_optAttenMinClip.WrapAround = true;
            m_optAttenMinClip.SaveRecallType = SaveRecallType.None;
            
            // Create Noise Floor Extension US and SCPI.
            m_noiseFloorExtension = NoiseReducStateFactory.CreateNfeState(false);
            NoiseReducStateFactory.AddNfeScpi(_scpiExtender, m_noiseFloorExtension, null);

            // Create parameters events.
            m_noiseReducParamEvents = new NoiseReducParamEvents(m_noiseFloorExtension, EventsManager);

            // Create immediate actions variables.
            m_preselectorCenter = new ImmediateAction();
            m_preselectorCenter.Executed += (sender, e) => m_commonPreselCenter = new CommonPreselectorCenter(this);
            this.DataDictionary.Add("Preselector Center", m_preselectorCenter);

            if (Agilent.SA.Utils.IoUtils.PreselScpiAvailable)
            {
                _scpiExtender.SetImmediateActionCommand(m_preselectorCenter, ScpiStrings.SensPowRfPcen);
            }

            //create a factory for the spidermanScpiUI.
            using (StateFactoryManager factoryManager = new StateFactoryManager(this.DataDictionary, this.ScpiExtender))
            {
                factoryManager.Add(new StateFactoryDigitalVideoModeSetup(this.DataDictionary), true);
            }
            
            this.m_chanNumScpiUI = new DVBCommonStateFactory(this.DataDictionary);
        }

        /// <summary>
        /// Initializes the events. 
        /// </summary>
        private void InitializeEvents()
        {
            ((ISaveRecallable)this.DataDictionary).Presetted += new EventHandler(this.DataDictionary_Presetted);

            // "Radio Std" must already exist, which is why InitializeComponent runs first in the
            // constructor.
            IEnumParameter param = this.DataDictionary.SafeGet<IEnumParameter>("Radio Std");
            // Every change of the radio standard re-checks the DVB-T2 licence and swaps which EVM
            // measurement is enabled.
            param.ValueChanged += new EventHandler(this.OnRadioStd_ValueChanged);
        }

        private void GetPlatformInformation()
        {
            ISystemDataService sysDataService = InstrumentServiceProvider.GetService<ISystemDataService>();
            // The platform table is cloned so that overriding CFDefault below does not change the
            // system-wide database; only this mode's copy gets 474e6 (474 MHz).
            Hashtable table = sysDataService.DataDictionary.SafeGet<Hashtable>("PlatformDatabase");

            this.m_platformDBItems = (Hashtable)table.Clone();
            this.m_platformDBItems["CFDefault"] = 474e6;

            ILogicalLicenseHandler handler = Agilent.SA.LicenseHandlerInterfaces.LicenseHandlerHelper.GetLicenseHandler();
            // The licence name is the prefix without its dot, so "DigitalVideo." becomes
            // "DigitalVideo".
            ILogicalLicenseInfo info = handler.GetLicenseInfo(DVBNamePrefix.TrimEnd('.'));
            // With no licence info, or an inactive licence, CheckLicenses is not called here and
            // the licence entries are not written.
            if (info != null && info.State)
            {
                this.m_platformDBItems["DigitalVideoApplicationLicense"] = info;
                this.CheckLicenses(info);
            }

            // The subscription is made whatever the current licence state is, so a licence that is
            // installed later still updates the flags. Dispose removes it.
            handler.Subscribe(DVBNamePrefix.TrimEnd('.'), this.OnDvbLicenseStateChanged);

            // The mode's own dictionary gets the modified copy, which includes the licence info
            // and flags.
            this.DataDictionary["PlatformDatabase"] = m_platformDBItems;
        }

        private void CheckLicenses(ILogicalLicenseInfo info)
        {
            // A missing info object, or a property of another type, makes both DVB-T2 and DVB-T2
            // Lite flags false.
            var prop = info?.Property as ILicenseState<DVBTType>;

            this.m_platformDBItems["DVBT2License"] = prop != null && prop.IsLicensed(DVBTType.DVBT2);
            this.m_platformDBItems["DVBT2LiteLicense"] = prop != null && prop.IsLicensed(DVBTType.DVBT2Lite);
        }

        /// <summary>
        /// This is called after every preset. Without the DVB-T2 licence the T2 EVM measurement is
        /// removed. With it, T2 EVM stays present but disabled until the radio standard selects
        /// DVB-T2.
        /// </summary>
        private void SetMeasurementLicense()
        {
            bool hasDvbT2Lic = false;

            // A missing DVBT2License entry is treated as unlicensed.
            if (this.m_platformDBItems != null && this.m_platformDBItems.ContainsKey("DVBT2License"))
            {
                hasDvbT2Lic = (bool)this.m_platformDBItems["DVBT2License"];
            }

            if (hasDvbT2Lic)
            {
                ArrayList lst = new ArrayList();
                IMeasurement drm = this.GetMeasurement(this.m_acprMeasurement.Name);
                lst.Add(drm);

                drm = this.GetMeasurement(this.m_ccdfMeasurement.Name);
                lst.Add(drm);

                drm = this.GetMeasurement(this.m_spuriousEmissionMeas.Name);
                lst.Add(drm);

                drm = this.GetMeasurement(this.m_semMeasurement.Name);
                lst.Add(drm);

                drm = this.GetMeasurement(this.m_chpMeasurement.Name);
                lst.Add(drm);

                drm = this.GetMeasurement(this.m_waveformMeasurement.Name);
                lst.Add(drm);

                drm = this.GetMeasurement(this.m_spectrumMeasurement.Name);
                lst.Add(drm);

                drm = this.GetMeasurement(this.m_evmMeasurement.Name);
                lst.Add(drm);

                this.EnableMeasurements(lst);

                ArrayList disableLst = new ArrayList();
                drm = this.GetMeasurement(this.m_T2evmMeasurement.Name);
                disableLst.Add(drm);
                this.DisableMeasurements(disableLst);
            }
            else
            {
                ArrayList lst = new ArrayList();
                IMeasurement drm = this.GetMeasurement(this.m_acprMeasurement.Name);
                lst.Add(drm);

                drm = this.GetMeasurement(this.m_ccdfMeasurement.Name);
                lst.Add(drm);

                drm = this.GetMeasurement(this.m_spuriousEmissionMeas.Name);
                lst.Add(drm);

                drm = this.GetMeasurement(this.m_semMeasurement.Name);
                lst.Add(drm);

                drm = this.GetMeasurement(this.m_chpMeasurement.Name);
                lst.Add(drm);

                drm = this.GetMeasurement(this.m_waveformMeasurement.Name);
                lst.Add(drm);

                drm = this.GetMeasurement(this.m_spectrumMeasurement.Name);
                lst.Add(drm);

                drm = this.GetMeasurement(this.m_evmMeasurement.Name);
                lst.Add(drm);

                this.EnableMeasurements(lst);

                // This removes the measurement rather than disabling it, so it drops out of the
                // measurement list entirely.
                drm = this.GetMeasurement(this.m_T2evmMeasurement.Name);

                // if no licnese
                this.RemoveMeasurement(drm);
            }
        }

        /// <summary>
        /// Initializes all mode-specific data items supplied by this IApplication.
        /// </summary>
        private void InitializeModeParams()
        {
            m_periodicTimerOffsetMUISave = new TimeParameter();
            // The offset is kept to 7 digits over -10 s to +10 s, and NaN is rejected.
            m_periodicTimerOffsetMUISave.Accuracy = AccuracyFactory.Fixed(7);
            m_periodicTimerOffsetMUISave.AllowReentrantCalls = false;
            m_periodicTimerOffsetMUISave.CustomerVisible = true;
            m_periodicTimerOffsetMUISave.DefaultValue = 0;
            m_periodicTimerOffsetMUISave.DisabledErrorMessage = "";
            m_periodicTimerOffsetMUISave.DisplayName = "Offset";
            m_periodicTimerOffsetMUISave.DynamicMax = null;
            m_periodicTimerOffsetMUISave.DynamicMin = null;
            m_periodicTimerOffsetMUISave.EntryQuantizer = null;
            m_periodicTimerOffsetMUISave.FormatString = "{0:A7}s";
            m_periodicTimerOffsetMUISave.MinValue = -10;
            m_periodicTimerOffsetMUISave.MaxValue = 10;
            m_periodicTimerOffsetMUISave.Key = "Periodic Timer Offset MUI Save";
            m_periodicTimerOffsetMUISave.NanAllowed = false;
            m_periodicTimerOffsetMUISave.Value = m_periodicTimerOffsetMUISave.DefaultValue;

            // Create variables for EXTERNAL alignment and Preset
            m_extGainValueSelect = new EnumParameter<ExtGain>(false, null);
            // External gain defaults to the preamp gain selection; DoStart enforces the same
            // value.
            m_extGainValueSelect.Key = "ExternalGainValueSelection";
            m_extGainValueSelect.DefaultValue = ExtGain.ExtGainPreampDb;
            m_extGainValueSelect.Value = m_extGainValueSelect.DefaultValue;
            m_extGainValueSelect.SaveRecallType = SaveRecallType.Setting;

            this.DataDictionary.Add("Periodic Timer Offset MUI Save", m_periodicTimerOffsetMUISave);
            this.DataDictionary.Add("ExternalGainValueSelection", m_extGainValueSelect);
        }

        /// <summary>
        /// AddScpi
        /// </summary>
        protected override void AddScpi(ScpiTree theTree)
        {
            // The lookup happens before any removal, so the same object can be disabled further
            // down when the mode is licensed.
            IMeasurement drm = this.GetMeasurement(this.m_T2evmMeasurement.Name);
            // Without the licence, T2 EVM is removed before base.AddScpi, so its SCPI commands are
            // never registered.
            if (!(bool)m_platformDBItems["DVBT2License"])
            {
                this.RemoveMeasurement(drm);
            }
            
            base.AddScpi(theTree);
            this.AddInitPauResCommands(theTree);
            m_yAxisUnitStateFactory.AddSCPI(theTree);

            // With the licence, T2 EVM is disabled only after its SCPI has been registered, so the
            // commands exist but the measurement stays off until DVB-T2 is selected.
            if ((bool)m_platformDBItems["DVBT2License"])
            {
                ArrayList disableLst = new ArrayList();
                disableLst.Add(drm);
                this.DisableMeasurements(disableLst);
            }

            this.m_calcClimitsFail.AddScpi(theTree);

            m_calcDataCompPeak.AddScpi(theTree);
            // The tree is kept for later use; the MMEMory nodes must exist before the import and
            // export commands below are attached to them.
            this.m_tree = theTree;
            MmemCapturedScpiNode.AddScpiMmemCapturedNode(theTree);
            this.ConnectSpidermanExportImport();
            m_chanNumScpiUI.ConnectSpidermanStandard(theTree);
        }

        /// <summary>
        /// Do application start.
        /// </summary>
        protected override void DoStart()
        {
            // On start only the preamp gain is editable. Mobile and base-station gains are locked,
            // and the gain selection is forced to the preamp.
            IRelativeAmplitudeParameter preampGain = this.DataDictionary.SafeGet<IRelativeAmplitudeParameter>("ExtGainPreampDb");
            if (preampGain != null)
            {
                preampGain.Enabled = true;
            }

            IRelativeAmplitudeParameter msGain = this.DataDictionary.SafeGet<IRelativeAmplitudeParameter>("ExtGainMsDb");
            if (msGain != null)
            {
                msGain.Enabled = false;
            }

            IRelativeAmplitudeParameter btsGain = this.DataDictionary.SafeGet<IRelativeAmplitudeParameter>("ExtGainBtsDb");
            if (btsGain != null)
            {
                btsGain.Enabled = false;
            }

            IEnumParameter extGainEnum = this.DataDictionary.SafeGet<IEnumParameter>("ExtGainEnum");
            if (extGainEnum != null)
            {
                extGainEnum.Value = ExtGain.ExtGainPreampDb;
            }

            // Update after start
            this.m_extGainValueSelect.Value = ExtGain.ExtGainPreampDb;
            // Parameters are coupled after the gain selection is set, so any coupling sees the
            // preamp choice.
            this.CoupleParameters();

            // Turn on instrument corrections
            this.SetAmplitudeCorrectionStates(true);

            base.DoStart();
        }

        /// <summary>
        /// Do application stop.
        /// </summary>
        protected override void DoStop()
        {
            // Turn off instrument corrections
            this.SetAmplitudeCorrectionStates(false);

            base.DoStop();
        }

        /// <summary>
        /// Preset of an ApplicationBase.
        /// </summary>
        /// <param name="ieee">If true, use IEEE preset state.</param>
        public override void Preset(bool ieee)
        {
            base.Preset(ieee);
            // Licence gating must run after the base preset, because the base preset may reset
            // which measurements are enabled.
            this.SetMeasurementLicense();
        }

        #region execution
        private void ConfParameterSharing()
        {
            // Every key here is shared with other modes through the given SCPI command, so the
            // settings carry over when the mode changes.
            this._sharingTable.Add("Center Frequency", new SharingInfo(ScpiStrings.SensFreqCent));
            this._sharingTable.Add("Center Frequency Step", new SharingInfo(ScpiStrings.SensFreqCentStep));
            this._sharingTable.Add("Center Frequency Step State", new SharingInfo(ScpiStrings.SensFreqCentStepAuto));
            this._sharingTable.Add("DVB Channel Number", new SharingInfo(":DIAGnostic:FREQuency:CHANnel:NUMber"));
            this._sharingTable.Add("DVB Channel Table", new SharingInfo("[:SENSe]:FREQuency:CHANnel:TABLe[:SELect]"));
            this._sharingTable.Add("DVB Channel Number Step", new SharingInfo("[:SENSe]:FREQuency:CHANnel:STEP"));
            this._sharingTable.Add("DVB NTSC-M Table", new SharingInfo("[:SENSe]:FREQuency:CHANnel:TABLe:MNTSc[:SELect]"));
            this._sharingTable.Add("DVB NTSC-J Table", new SharingInfo("[:SENSe]:FREQuency:CHANnel:TABLe:JNTSc[:SELect]"));
            this._sharingTable.Add("DVB NTSC-B Table", new SharingInfo("[:SENSe]:FREQuency:CHANnel:TABLe:BNTSc[:SELect]"));
            this._sharingTable.Add("DVB Pal-M Table", new SharingInfo("[:SENSe]:FREQuency:CHANnel:TABLe:MPAL[:SELect]"));
            this._sharingTable.Add("DVB Pal-I Table", new SharingInfo("[:SENSe]:FREQuency:CHANnel:TABLe:IPAL[:SELect]"));
            this._sharingTable.Add("DVB Pal-B/G Table", new SharingInfo("[:SENSe]:FREQuency:CHANnel:TABLe:BPAL[:SELect]"));
            this._sharingTable.Add("DVB Pal-D/K Table", new SharingInfo("[:SENSe]:FREQuency:CHANnel:TABLe:DPAL[:SELect]"));
            this._sharingTable.Add("Video Trigger Level", new SharingInfo(ScpiStrings.TrigSeqVidLev));
            this._sharingTable.Add("Video Trigger Slope", new SharingInfo(ScpiStrings.TrigSeqVidSlop));
            this._sharingTable.Add("Video Trigger Delay", new SharingInfo(ScpiStrings.TrigSeqVidDel));
            this._sharingTable.Add("Video Trigger Delay State", new SharingInfo(ScpiStrings.TrigSeqVidDelStat));
            this._sharingTable.Add("Line Trigger Slope", new SharingInfo(ScpiStrings.TrigSeqLineSlop));
            this._sharingTable.Add("Line Trigger Delay", new SharingInfo(ScpiStrings.TrigSeqLineDel));
            this._sharingTable.Add("Line Trigger Delay State", new SharingInfo(ScpiStrings.TrigSeqLineDelStat));
            this._sharingTable.Add("External Array Trigger Level", new SharingInfo(ScpiStrings.TrigSeqExtLev));
            this._sharingTable.Add("External Array Trigger Slope", new SharingInfo(ScpiStrings.TrigSeqExtSlop));
            this._sharingTable.Add("External Array Trigger Delay", new SharingInfo(ScpiStrings.TrigSeqExtDel));
            this._sharingTable.Add("External Array Trigger Delay State", new SharingInfo(ScpiStrings.TrigSeqExtDelStat));
            this._sharingTable.Add("External Array Trigger Zero Span Delay Comp", new SharingInfo(ScpiStrings.TrigSeqExtDelComp));
            this._sharingTable.Add("RFBurst Trigger Level Abs", new SharingInfo(ScpiStrings.TrigSeqRfbLevAbs));
            this._sharingTable.Add("RFBurst Trigger Level Type", new SharingInfo(ScpiStrings.TrigSeqRfbLevType));
            this._sharingTable.Add("RFBurst Trigger Level Rel", new SharingInfo(ScpiStrings.TrigSeqRfbLevRel));
            this._sharingTable.Add("RFBurst Trigger Slope", new SharingInfo(ScpiStrings.TrigSeqRfbSlop));
            this._sharingTable.Add("RFBurst Trigger Delay", new SharingInfo(ScpiStrings.TrigSeqRfbDel));
            this._sharingTable.Add("RFBurst Trigger Delay State", new SharingInfo(ScpiStrings.TrigSeqRfbDelStat));
            this._sharingTable.Add("RFBurst Trigger Zero Span Delay Comp", new SharingInfo(ScpiStrings.TrigSeqRfbDelComp));
            this._sharingTable.Add("RFBurst Trigger Freq Selectivity", new SharingInfo(ScpiStrings.TrigSeqRfbFselStat));
            this._sharingTable.Add("GateFrameSyncHoldoff", new SharingInfo(ScpiStrings.TrigSeqFramSyncHold));
            this._sharingTable.Add("GateFrameSyncHoldoffState", new SharingInfo(ScpiStrings.TrigSeqFramSyncHoldStat));
            this._sharingTable.Add("Periodic Timer Period", new SharingInfo(ScpiStrings.TrigSeqFramPer));
            // Only this entry uses the extended SharingInfo constructor; its two extra flags are
            // passed through unchanged.
            this._sharingTable.Add("Periodic Timer Offset RUI", new SharingInfo(ScpiStrings.TrigSeqFramAdj, false, true));
            this._sharingTable.Add("Periodic Timer Offset MUI", new SharingInfo(ScpiStrings.TrigSeqFramOffs));
            this._sharingTable.Add("Periodic Timer Reset Offset Display", new SharingInfo(ScpiStrings.TrigSeqFramOffsDispRes));
            this._sharingTable.Add("Periodic Timer Sync Source", new SharingInfo(ScpiStrings.TrigSeqFramSync));
            this._sharingTable.Add("Periodic Timer Trigger Delay", new SharingInfo(ScpiStrings.TrigSeqFramDel));
            this._sharingTable.Add("Periodic Timer Trigger Delay State", new SharingInfo(ScpiStrings.TrigSeqFramDelStat));
            this._sharingTable.Add("Automatic Trigger Time", new SharingInfo(ScpiStrings.TrigSeqAtrTime));
            this._sharingTable.Add("Automatic Trigger Time State", new SharingInfo(ScpiStrings.TrigSeqAtrStat));
            this._sharingTable.Add("Trigger Holdoff", new SharingInfo(ScpiStrings.TrigSeqHold));
            this._sharingTable.Add("Trigger Holdoff State", new SharingInfo(ScpiStrings.TrigSeqHoldStat));
            this._sharingTable.Add("RFBurst Trigger Bandwidth", new SharingInfo(":TRIGger[:SEQuence]:RFBurst:PATH"));
            this._sharingTable.Add("RFBurst Trigger Bandwidth Auto", new SharingInfo(":TRIGger[:SEQuence]:RFBurst:PATH:AUTO"));
            this._sharingTable.Add("Period Timer RfBurst Trigger Bandwidth", new SharingInfo(":TRIGger[:SEQuence]:FRAMe:PATH"));
            this._sharingTable.Add("Period Timer RfBurst Trigger Bandwidth Auto", new SharingInfo(":TRIGger[:SEQuence]:FRAMe:PATH:AUTO"));
            BackplaneTriggerParamSharing.AddSharingInfo(_sharingTable);
            InternalTriggerParamSharing.AddSharingInfo(_sharingTable);
            SteppedBucketsParamSharing.AddSharingInfo(_sharingTable);
            // Where the hardware lacks a feature, the entry is still added but with an empty SCPI
            // string, so the key exists on every platform.
            this._sharingTable.Add("Mechanical Atten", new SharingInfo(IoUtils.AttenIsAvailable ? ScpiStrings.SensPowRfAtt : string.Empty));
            this._sharingTable.Add("Mechanical Atten Auto", new SharingInfo(IoUtils.AttenIsAvailable ? ScpiStrings.SensPowRfAttAuto : string.Empty));
            this._sharingTable.Add("Electrical Atten", new SharingInfo(IoUtils.AttenIsAvailable ? ScpiStrings.SensPowRfEatt : string.Empty));
            this._sharingTable.Add("Electrical Atten State", new SharingInfo(IoUtils.AttenIsAvailable ? ScpiStrings.SensPowRfEattStat : string.Empty));
            this._sharingTable.Add("Pre-Adjust Atten", new SharingInfo(ScpiStrings.SensPowRfRangOptAtt));
            this._sharingTable.Add("RF Input Range", new SharingInfo(IoUtils.AttenIsAvailable ? ScpiStrings.SensPowRfRangAuto : string.Empty));
            this._sharingTable.Add("Mechanical Atten Step Size", new SharingInfo(IoUtils.AttenIsAvailable ? ScpiStrings.SensPowRfAttStep : string.Empty));
            this._sharingTable.Add("Internal Preamp", new SharingInfo(IoUtils.InternalPreampAvailable ? ScpiStrings.SensPowRfGainStat : string.Empty));
            this._sharingTable.Add("Internal Preamp Band", new SharingInfo(IoUtils.InternalPreampAvailable ? ScpiStrings.SensPowRfGainBand : string.Empty));
            this._sharingTable.Add("Preselector Adjust", new SharingInfo(IoUtils.PreselScpiAvailable ? ScpiStrings.SensPowRfPadj : string.Empty));
            this._sharingTable.Add("IsBandZero", new SharingInfo(ApplicationScpiStrings.IsBandZero));
            this._sharingTable.Add("FrontEnd Gain", new SharingInfo(ScpiStrings.ServPowFeGain));
            this._sharingTable.Add("FrontEnd Gain Mode", new SharingInfo(ScpiStrings.ServPowFeGainMode));
            this._sharingTable.Add("RangeInDbm", new SharingInfo(IoUtils.RFInputPowerRangingAvailable ? ScpiStrings.SensPowRfRange : string.Empty));
            this._sharingTable.Add("Mixer Level Offset", new SharingInfo(IoUtils.RFInputPowerRangingAvailable ? ScpiStrings.SensPowRfRangeMixOffset : string.Empty));
            GateParamFactory.AddStateSharing(_sharingTable, true);
            // BBIQ scpi
            this._sharingTable.Add("BBIQ Range Auto", new SharingInfo(ScpiStrings.SensVoltIqRangAuto));
            this._sharingTable.Add("BBIQ Range QSameAsI", new SharingInfo(ScpiStrings.SensVoltIqMirr));
            this._sharingTable.Add("BBIQ I Range", new SharingInfo(ScpiStrings.SensVoltIqIRangLev));
            this._sharingTable.Add("BBIQ Q Range", new SharingInfo(ScpiStrings.SensVoltIqQRangLev));
            // BBIQ trigger
            this._sharingTable.Add("BBIQ Mag Trigger Level", new SharingInfo(ScpiStrings.TrigSeqIqmLev));
            this._sharingTable.Add("BBIQ Mag Trigger Slope", new SharingInfo(ScpiStrings.TrigSeqIqmSlop));
            this._sharingTable.Add("BBIQ Mag Trigger Delay", new SharingInfo(ScpiStrings.TrigSeqIqmDel));
            this._sharingTable.Add("BBIQ Mag Trigger Delay State", new SharingInfo(ScpiStrings.TrigSeqIqmDelStat));
            this._sharingTable.Add("BBIQ I Trigger Level", new SharingInfo(ScpiStrings.TrigSeqIdemLev));
            this._sharingTable.Add("BBIQ I Trigger Slope", new SharingInfo(ScpiStrings.TrigSeqIdemSlop));
            this._sharingTable.Add("BBIQ I Trigger Delay", new SharingInfo(ScpiStrings.TrigSeqIdemDel));
            this._sharingTable.Add("BBIQ I Trigger Delay State", new SharingInfo(ScpiStrings.TrigSeqIdemDelStat));
            this._sharingTable.Add("BBIQ Q Trigger Level", new SharingInfo(ScpiStrings.TrigSeqQdemLev));
            this._sharingTable.Add("BBIQ Q Trigger Slope", new SharingInfo(ScpiStrings.TrigSeqQdemSlop));
            this._sharingTable.Add("BBIQ Q Trigger Delay", new SharingInfo(ScpiStrings.TrigSeqQdemDel));
            this._sharingTable.Add("BBIQ Q Trigger Delay State", new SharingInfo(ScpiStrings.TrigSeqQdemDelStat));
            this._sharingTable.Add("BBIQ I Input Trigger Level", new SharingInfo(ScpiStrings.TrigSeqIinpLev));
            this._sharingTable.Add("BBIQ I Input Trigger Slope", new SharingInfo(ScpiStrings.TrigSeqIinpSlop));
            this._sharingTable.Add("BBIQ I Input Trigger Delay", new SharingInfo(ScpiStrings.TrigSeqIinpDel));
            this._sharingTable.Add("BBIQ I Input Trigger Delay State", new SharingInfo(ScpiStrings.TrigSeqIinpDelStat));
            this._sharingTable.Add("BBIQ Q Input Trigger Level", new SharingInfo(ScpiStrings.TrigSeqQinpLev));
            this._sharingTable.Add("BBIQ Q Input Trigger Slope", new SharingInfo(ScpiStrings.TrigSeqQinpSlop));
            this._sharingTable.Add("BBIQ Q Input Trigger Delay", new SharingInfo(ScpiStrings.TrigSeqQinpDel));
            this._sharingTable.Add("BBIQ Q Input Trigger Delay State", new SharingInfo(ScpiStrings.TrigSeqQinpDelStat));
            this._sharingTable.Add("BBIQ Aux Mag Trigger Level", new SharingInfo(ScpiStrings.TrigSeqAiqmLev));
            this._sharingTable.Add("BBIQ Aux Mag Trigger Slope", new SharingInfo(ScpiStrings.TrigSeqAiqmSlop));
            this._sharingTable.Add("BBIQ Aux Mag Trigger Delay", new SharingInfo(ScpiStrings.TrigSeqAiqmDel));
            this._sharingTable.Add("BBIQ Aux Mag Trigger Delay State", new SharingInfo(ScpiStrings.TrigSeqAiqmDelStat));
            this._sharingTable.Add("BBIQ Aux Mag Trigger CF", new SharingInfo(ScpiStrings.TrigSeqAiqmCent));
            this._sharingTable.Add("BBIQ Aux Mag Trigger BW", new SharingInfo(ScpiStrings.TrigSeqAiqmBand));

            this._sharingTable.Add("Microwave Path Control", new SharingInfo(IoUtils.PreselScpiAvailable ? "[:SENSe]:POWer[:RF]:MW:PATH" : string.Empty));
            this._sharingTable.Add("Microwave Preselector Bypass BWC", new SharingInfo(IoUtils.PreselScpiAvailable ? "[:SENSe]:POWer[:RF]:MW:PRESelector[:STATe]" : string.Empty));

            // All entries must be added before Configure runs; any entry added afterwards would
            // not be shared.
            StateSharing.Configure(this, _sharingTable);
        }

        /// <summary>
        /// An inactive licence clears only the DVB-T2 flag. The DVB-T2 Lite flag keeps its last
        /// value.
        /// </summary>
        private void OnDvbLicenseStateChanged(object sender, EventArgs e)
        {
            LogicalLicenseChangedEventArgs linfo = e as LogicalLicenseChangedEventArgs;
            if (linfo != null)
            {
                ILogicalLicenseInfo info = linfo.Info;
                // An active licence re-reads both flags from the licence property.
                if (info != null && info.State)
                {
                    this.CheckLicenses(info);
                }
                else
                {
                    this.m_platformDBItems["DVBT2License"] = false;
                }
            }
        }

        private void OnRadioStd_ValueChanged(object sender, EventArgs e)
        {
            IEnumParameter rstd = this.DataDictionary.SafeGet<IEnumParameter>("Radio Std");

            // Choosing DVB-T2 without the licence puts the standard back to its previous value and
            // posts a settings-conflict error. The checks below then run on the reverted value.
            if (!(bool)m_platformDBItems["DVBT2License"] && rstd.Value.Equals(StateFactoryDigitalVideoModeSetup.enumRadioStd.DVBT2))
            {
                rstd.Value = rstd.PreviousValue;

                IMessageService um = InstrumentServiceProvider.GetService<IMessageService>();
                if (um != null)
                {
                    um.PostErrorMsg(ScpiStatusNumber.SettingsConflict, "No license for DVB-T2");
                }
            }

            // Enable all measurements.
            ArrayList lst = new ArrayList();
            // Every measurement is enabled first, then exactly one EVM variant is disabled. DVB-T2
            // disables the plain EVM measurement, and any other standard disables T2 EVM.
            this.EnableAllMeasurements();

            // Disable not compatible measurements.
            IMeasurement drm;
            if (rstd.Value.Equals(StateFactoryDigitalVideoModeSetup.enumRadioStd.DVBT2))
            {
                drm = this.GetMeasurement(this.m_evmMeasurement.Name);
            }
            else
            {
                drm = this.GetMeasurement(this.m_T2evmMeasurement.Name);
            }

            lst.Add(drm);
            this.DisableMeasurements(lst);
        }

        private void ConnectSpidermanExportImport()
        {
            // The file import and export commands exist only when disk access is allowed.
            // Otherwise no T2Config or CHTable nodes are added.
            if (LicenseUtil.IsDiskAccessAllowed)
            {
                //add channel table import and export scpi
                StringDataElement fileName = new StringDataElement(string.Empty);
                StringParameter strFileName = new StringParameter(fileName);
                strFileName.IsOptional = false;

                var action = new CommandUIAction(new Action<string>(m_T2evmMeasurement.DoImportFile), null, fileName);
                ScpiCommand command = new ScpiCommand(new ScpiParameter[] { strFileName }, action);
                var node = ApplicationTree.FindNode("MMEMory:LOAD");
                node.AddChild(new ScpiNode("T2Config", command, null));

                action = new CommandUIAction(new Action<string>(m_T2evmMeasurement.DoExportFile), null, fileName);
                command = new ScpiCommand(new ScpiParameter[] { strFileName }, action);
                node = ApplicationTree.FindNode("MMEMory:STORe");
                node.AddChild(new ScpiNode("T2Config", command, null));

                // Hijack waveform measurement/meassetup
                action = new CommandUIAction(new Action<string>(m_waveformMeasurement.DoImportFile), null, fileName);
                command = new ScpiCommand(new ScpiParameter[] { strFileName }, action);
                node = ApplicationTree.FindNode("MMEMory:LOAD");
                node.AddChild(new ScpiNode("CHTable", command, null));

                action = new CommandUIAction(new Action<string>(m_waveformMeasurement.DoExportFile), null, fileName);
                command = new ScpiCommand(new ScpiParameter[] { strFileName }, action);
                node = ApplicationTree.FindNode("MMEMory:STORe");
                node.AddChild(new ScpiNode("CHTable", command, null));
            }
        }
        #endregion

        /// <summary>
        /// Current Measurement.
        /// </summary>
        public override IMeasurement CurrentMeasurement
        {
            get
            {
                return base.CurrentMeasurement;
            }

            // A null assignment is ignored, so the current measurement never becomes null.
            set
            {
                if (value != null)
                {
                    base.CurrentMeasurement = value;
                }
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by an APP and optionally releases the managed resources
        /// </summary>
        public override void ReleaseResources()
        {
            this.ReleaseCaptureBuffer();
            base.ReleaseResources();
        }

        /// <summary>
        /// The field is set to null after disposing, so calling this from both ReleaseResources and
        /// Dispose disposes the buffer only once.
        /// </summary>
        private void ReleaseCaptureBuffer()
        {
            if (this.CaptureBuffer != null)
            {
                this.CaptureBuffer.Dispose();
                this.CaptureBuffer = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Handlers are removed only when disposing managed state. The DataDictionary null
                // check covers teardown after the dictionary is gone.
                this.MeasurementSwappedEvent -= new EventHandler(this.MeasurementSwitched);
                if (this.DataDictionary != null)
                {
                    ((ISaveRecallable)this.DataDictionary).Presetted -= new EventHandler(this.DataDictionary_Presetted);
                    var radioStd = this.DataDictionary["Radio Std"] as IEnumParameter;
                    if (radioStd != null)
                    {
                        radioStd.ValueChanged -= this.OnRadioStd_ValueChanged;
                    }
                }

                var handler = Agilent.SA.LicenseHandlerInterfaces.LicenseHandlerHelper.GetLicenseHandler();
                if (handler != null)
                {
                    handler.UnSubscribe(DVBNamePrefix.TrimEnd('.'), this.OnDvbLicenseStateChanged);
                }
            }

            // The capture buffer is released on both dispose paths, whether or not managed cleanup
            // ran.
            this.ReleaseCaptureBuffer();
            base.Dispose(disposing);
        }
    }
}
