// Stand-in for the host framework's application base: the data dictionary with the common
// parameters, the measurement list, the start/stop/preset hooks, state factories, state
// sharing and the host's helpers that the mode hands its settings to.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Measurements;
using Agilent.SA.Types;
using Keysight.Ccl.Api.UI.Scpi;
using Keysight.Ccl.Api.UI.UIAdapters;
using Keysight.SA.Data;

namespace Agilent.SA.Application
{
    public interface IApplicationInfo
    {
        string Name { get; }
    }

    internal class ApplicationInfo : IApplicationInfo
    {
        public ApplicationInfo(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public abstract class ApplicationBase : IDataContainer, IDisposable
    {
        protected ScpiExtender _scpiExtender = new ScpiExtender();
        protected SharingTable _sharingTable = new SharingTable();
        private readonly List<IMeasurement> _measurements = new List<IMeasurement>();
        private IMeasurement _currentMeasurement;

        protected ApplicationBase()
        {
            DataDictionary = new DataDictionary("Application", null);
            DataDictionary.Add("Internal Preamp", new BooleanParameter());
            DataDictionary.Add("Internal Preamp Band", new EnumParameter<PreampBand>(false, null));
            DataDictionary.Add("ExtGainPreampDb", new RelativeAmplitudeParameter());
            DataDictionary.Add("ExtGainMsDb", new RelativeAmplitudeParameter());
            DataDictionary.Add("ExtGainBtsDb", new RelativeAmplitudeParameter());
            DataDictionary.Add("ExtGainEnum", new EnumParameter<ExtGain>(false, null));
        }

        public string ApplicationName { get; set; }
        public int HelpContext { get; set; }
        public IDataDictionary DataDictionary { get; }
        public ScpiExtender ScpiExtender => _scpiExtender;
        public ScpiTree ApplicationTree { get; set; }
        public DependencyResolver DependencyResolver { get; } = new DependencyResolver();
        public object EventsManager { get; } = new object();
        public bool AmplitudeCorrectionsOn { get; private set; }

        public event EventHandler MeasurementSwappedEvent;

        public virtual IMeasurement CurrentMeasurement
        {
            get { return _currentMeasurement; }
            set
            {
                _currentMeasurement = value;
                MeasurementSwappedEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        public virtual void Initialize(IApplicationInfo appInfo, string measName)
        {
        }

        public void AddMeasurement(IMeasurement measurement)
        {
            _measurements.Add(measurement);
        }

        public IMeasurement GetMeasurement(string name)
        {
            return _measurements.Find(m => m.Name == name);
        }

        public void RemoveMeasurement(IMeasurement measurement)
        {
            if (measurement != null)
                _measurements.Remove(measurement);
        }

        public void EnableMeasurements(ArrayList measurements)
        {
            foreach (IMeasurement m in measurements)
                if (m != null)
                    m.Enabled = true;
        }

        public void DisableMeasurements(ArrayList measurements)
        {
            foreach (IMeasurement m in measurements)
                if (m != null)
                    m.Enabled = false;
        }

        public void EnableAllMeasurements()
        {
            EnableMeasurements(new ArrayList(_measurements));
        }

        public void SetDefaultOrSelectedMeasurement(IMeasurement defaultMeasurement, string measName)
        {
            CurrentMeasurement = (measName == null ? null : GetMeasurement(measName)) ?? defaultMeasurement;
        }

        /// <summary>Adds :CONFigure:&lt;meas&gt; for each measurement present now, and :CONFigure?.</summary>
        protected virtual void AddScpi(ScpiTree theTree)
        {
            ScpiNode configure = theTree.AddChild(new ScpiNode("CONFigure", null, new ScpiQuery(() => CurrentMeasurement.Name)));
            foreach (IMeasurement measurement in _measurements)
            {
                string name = measurement.Name;
                var action = new CommandUIAction(new Action(() => SelectMeasurement(name)), null);
                configure.AddChild(new ScpiNode(name, new ScpiCommand(new ScpiParameter[0], action), null));
            }
        }

        private void SelectMeasurement(string name)
        {
            IMeasurement measurement = GetMeasurement(name);
            if (measurement == null)
                throw new ScpiException(ScpiStatusNumber.UndefinedHeader, null);
            if (!measurement.Enabled)
                throw new ScpiException(ScpiStatusNumber.SettingsConflict, "Measurement not available");
            CurrentMeasurement = measurement;
        }

        protected void InitializeDataObjectByMode()
        {
        }

        protected void AddInitPauResCommands(ScpiTree theTree)
        {
        }

        protected virtual void DoStart()
        {
        }

        protected virtual void DoStop()
        {
        }

        protected void CoupleParameters()
        {
        }

        protected void SetAmplitudeCorrectionStates(bool on)
        {
            AmplitudeCorrectionsOn = on;
        }

        public virtual void Preset(bool ieee)
        {
            foreach (IMeasurement measurement in _measurements)
                measurement.DataDictionary.Preset();
            DataDictionary.Preset();
        }

        public virtual void ReleaseResources()
        {
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>The host's start sequence after Initialize.</summary>
        internal void Start(ScpiTree tree)
        {
            ApplicationTree = tree;
            AddScpi(tree);
            Preset(false);
            DoStart();
        }

        internal void Stop()
        {
            DoStop();
        }
    }

    /// <summary>Reads the entry program's appSettings.</summary>
    public class AssemblySettings
    {
        public string this[string key] => ConfigurationManager.AppSettings[key];
    }

    /// <summary>A set of parameters with their SCPI that a StateFactoryManager commits.</summary>
    public abstract class StateFactory
    {
        protected StateFactory(IDataDictionary data)
        {
            Data = data;
        }

        protected IDataDictionary Data { get; }

        protected internal abstract void CreateParameters();

        protected internal abstract void CreateScpi(ScpiExtender scpi);
    }

    /// <summary>Collects factories; disposing it puts their parameters and SCPI in.</summary>
    public class StateFactoryManager : IDisposable
    {
        private readonly ScpiExtender _scpi;
        private readonly List<KeyValuePair<StateFactory, bool>> _factories = new List<KeyValuePair<StateFactory, bool>>();

        public StateFactoryManager(IDataDictionary data, ScpiExtender scpi)
        {
            _scpi = scpi;
        }

        public void Add(StateFactory factory, bool addScpi)
        {
            _factories.Add(new KeyValuePair<StateFactory, bool>(factory, addScpi));
        }

        public void Dispose()
        {
            foreach (var factory in _factories)
            {
                factory.Key.CreateParameters();
                if (factory.Value)
                    factory.Key.CreateScpi(_scpi);
            }
            _factories.Clear();
        }
    }

    public class YAxisUnitsStateFactory : StateFactory
    {
        public YAxisUnitsStateFactory(IDataDictionary data) : base(data)
        {
        }

        protected internal override void CreateParameters()
        {
        }

        protected internal override void CreateScpi(ScpiExtender scpi)
        {
        }

        public void AddSCPI(ScpiTree tree)
        {
        }
    }

    /// <summary>
    /// The DVB channel parameters, as numbers; ConnectSpidermanStandard registers each under
    /// the SCPI header that the mode's state-sharing table pairs it with.
    /// </summary>
    public class DVBCommonStateFactory
    {
        internal static readonly string[] Keys =
        {
            "DVB Channel Number", "DVB Channel Table", "DVB Channel Number Step", "DVB NTSC-M Table", "DVB NTSC-J Table",
            "DVB NTSC-B Table", "DVB Pal-M Table", "DVB Pal-I Table", "DVB Pal-B/G Table", "DVB Pal-D/K Table",
        };

        private readonly IDataDictionary _data;

        public DVBCommonStateFactory(IDataDictionary data)
        {
            _data = data;
            foreach (string key in Keys)
                data.Add(key, new DoubleParameter());
        }

        public void ConnectSpidermanStandard(ScpiTree tree)
        {
            SharingTable table = _data.SafeGet<SharingTable>(SharingTable.DataKey);
            foreach (string key in Keys)
            {
                string header = table?[key];
                if (!string.IsNullOrEmpty(header))
                    tree.Registrations.SetScpiAlias(_data.SafeGet<IDataParameter>(key), header, true, true);
            }
        }
    }

    public class SharingInfo
    {
        public SharingInfo(string scpi)
        {
            Scpi = scpi;
        }

        public SharingInfo(string scpi, bool readOnly, bool notifyOnly) : this(scpi)
        {
        }

        internal string Scpi { get; }
    }

    /// <summary>Parameter keys shared with other modes, each with its SCPI header.</summary>
    public class SharingTable
    {
        internal const string DataKey = "State Sharing";
        private readonly Dictionary<string, SharingInfo> _infos = new Dictionary<string, SharingInfo>();

        public void Add(string key, SharingInfo info)
        {
            _infos[key] = info;
        }

        internal string this[string key] => _infos.ContainsKey(key) ? _infos[key].Scpi : null;
    }

    public static class StateSharing
    {
        /// <summary>Records the table in the application's data.</summary>
        public static void Configure(ApplicationBase app, SharingTable table)
        {
            app.DataDictionary.Add(SharingTable.DataKey, table);
        }
    }

    public static class GateParamFactory
    {
        public static void AddStateSharing(SharingTable table, bool gateAvailable)
        {
        }
    }

    public static class BackplaneTriggerParamSharing
    {
        public static void AddSharingInfo(SharingTable table)
        {
        }
    }

    public static class InternalTriggerParamSharing
    {
        public static void AddSharingInfo(SharingTable table)
        {
        }
    }

    public static class SteppedBucketsParamSharing
    {
        public static void AddSharingInfo(SharingTable table)
        {
        }
    }

    public class DependencyInfo
    {
    }

    public class DependencyResolver
    {
        public void Add(DependencyInfo info)
        {
        }

        public void Init()
        {
        }
    }

    public class PureSuperiorDepInfo : DependencyInfo
    {
        public PureSuperiorDepInfo(IDataDictionary data, string key, bool invert)
        {
        }
    }

    public class CorrectionStateDepInfo : DependencyInfo
    {
        public CorrectionStateDepInfo(IDataDictionary data)
        {
        }
    }

    public class AntennaUnitDepInfo : DependencyInfo
    {
        public AntennaUnitDepInfo(IDataDictionary data)
        {
        }
    }

    public class VideoPresetEventDepInfo : DependencyInfo
    {
        public VideoPresetEventDepInfo(ApplicationBase app)
        {
        }
    }

    public class YAxisUnitAntennaDepInfo : DependencyInfo
    {
        public YAxisUnitAntennaDepInfo(ApplicationBase app, IDataDictionary data)
        {
        }
    }

    /// <summary>Texts of the host's resource catalogue; the stand-in ships English only.</summary>
    public static class ApplicationResourceHelper
    {
        private static readonly Dictionary<string, string> English = new Dictionary<string, string>
        {
            { Agilent.SA.Application.ResourceCatalog.files.Common.CommonResources.ELE_ExtBoard_INT_Preamp, "Internal preamp is not available while the external board is in use" },
            { Agilent.SA.Application.ResourceCatalog.files.Common.CommonResources.ELE_ExtBoard_INT_Preamp_available, "Internal preamp is not available on this instrument" },
        };

        public static string GetEnglishMessage(string id)
        {
            return English[id];
        }

        public static string GetMessage(string id)
        {
            return English[id];
        }
    }

    public static class NoiseReducStateFactory
    {
        public static IOnOffParameter CreateNfeState(bool on)
        {
            return new OnOffParameter { Key = "Noise Floor Extension", DefaultValue = on, Value = on };
        }

        public static void AddNfeScpi(ScpiExtender scpi, IOnOffParameter nfe, string adaptive)
        {
            scpi.SetScpiAlias(nfe, "[:SENSe]:CORRection:NOISe:FLOor", true, true);
        }
    }

    public class NoiseReducParamEvents
    {
        public NoiseReducParamEvents(IOnOffParameter nfe, object eventsManager)
        {
        }
    }

    /// <summary>Centres the stand-in instrument's preselector; it has no hardware to move.</summary>
    public class CommonPreselectorCenter
    {
        public CommonPreselectorCenter(ApplicationBase app)
        {
        }
    }
}

namespace Agilent.SA.Application.ResourceCatalog.files.Common
{
    public static class CommonResources
    {
        public const string ELE_ExtBoard_INT_Preamp = "ELE_ExtBoard_INT_Preamp";
        public const string ELE_ExtBoard_INT_Preamp_available = "ELE_ExtBoard_INT_Preamp_available";
    }
}
