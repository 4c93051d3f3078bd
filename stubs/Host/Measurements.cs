// Stand-in for the host's measurements: the classes the mode creates, with the members it
// calls and no signal processing. The I/Q capture measurements take their samples from the
// stand-in receiver, which a test may replace.
using System;
using System.IO;
using System.Linq;
using Agilent.SA.Application;
using Agilent.SA.Measurements;
using Agilent.SA.Serialize;
using Keysight.NativeMemory.Arrays;
using Keysight.SA.Data;

namespace Keysight.NativeMemory.Arrays
{
    /// <summary>A block of samples; disposing it frees them.</summary>
    public class SingleArray : IDisposable
    {
        private float[] _data;

        public SingleArray(float[] data)
        {
            _data = (float[])data.Clone();
        }

        public int Length => _data.Length;

        public void Dispose()
        {
            _data = new float[0];
        }
    }
}

namespace Agilent.SA.Measurements
{
    public enum MeasMode { DVBT }

    public enum OnOffAuto { OFF, ON, AUTO }

    public class MeasConfig
    {
        public bool Support_RF2_Input_75ohm { get; set; }
        public bool SupportAmpcor { get; set; }
        public bool SupportBBIQ { get; set; }
        public bool SupportAuxWB { get; set; }
    }

    public interface IMeasurement
    {
        string Name { get; }
        bool Enabled { get; set; }
        IDataDictionary DataDictionary { get; }
    }

    public interface IIQCaptureMeasurement
    {
        void StoreRawdataToCaptureBuffer();
    }

    public interface IIQCaptureApplication
    {
        SingleArray CaptureBuffer { get; set; }
        System.Collections.Hashtable IQDataTable { get; set; }
    }

    /// <summary>The stand-in receiver: each acquisition returns a block of noise samples.</summary>
    public static class StandInReceiver
    {
        private static readonly Random Noise = new Random();

        public static Func<float[]> Acquire = () => Enumerable.Range(0, 1024).Select(i => (float)(Noise.NextDouble() - 0.5)).ToArray();
    }

    public abstract class MeasurementBase : IMeasurement
    {
        protected MeasurementBase(string name, ApplicationBase app)
        {
            Name = name;
            Application = app;
            DataDictionary = new DataDictionary(name, app.DataDictionary);
        }

        public string Name { get; }
        public bool Enabled { get; set; } = true;
        public IDataDictionary DataDictionary { get; }
        protected ApplicationBase Application { get; }

        public void ConstructRelationWithMac(string macName)
        {
        }

        public void SetupHandler(bool disableConditionalComp, bool disableRepeatedTracesUpdate, double compositeReferenceLevel, bool isDutyFactorRequired, OnOffAuto dutyFactorType)
        {
        }

        /// <summary>Writes the named settings as key=value lines.</summary>
        protected void ExportSettings(string path, string[] keys)
        {
            File.WriteAllLines(path, keys.Where(k => DataDictionary[k] is DataParameter)
                .Select(k => k + "=" + ((DataParameter)DataDictionary[k]).Format()));
        }

        /// <summary>Reads key=value lines back into the named settings.</summary>
        protected void ImportSettings(string path, string[] keys)
        {
            foreach (string line in File.ReadAllLines(path))
            {
                int equals = line.IndexOf('=');
                if (equals > 0 && keys.Contains(line.Substring(0, equals)))
                    (DataDictionary[line.Substring(0, equals)] as DataParameter)?.Parse(line.Substring(equals + 1));
            }
        }
    }

    public abstract class IQCaptureMeasurement : MeasurementBase, IIQCaptureMeasurement
    {
        protected IQCaptureMeasurement(string name, ApplicationBase app) : base(name, app)
        {
        }

        /// <summary>Acquires a block from the receiver and copies it into the application's capture buffer.</summary>
        public void StoreRawdataToCaptureBuffer()
        {
            var app = (IIQCaptureApplication)Application;
            app.CaptureBuffer?.Dispose();
            app.CaptureBuffer = new SingleArray(StandInReceiver.Acquire());
        }
    }
}

namespace Agilent.SA.Measurements.Acpr
{
    public class DigitalVideoAcpr : MeasurementBase
    {
        public DigitalVideoAcpr(ApplicationBase app, MeasConfig config, MeasMode mode, int offsets) : base("ACP", app)
        {
        }
    }
}

namespace Agilent.SA.Measurements.Ccdf
{
    public class DigitalVideoCcdf : IQCaptureMeasurement
    {
        public DigitalVideoCcdf(ApplicationBase app, MeasConfig config, MeasMode mode) : base("CCDF", app)
        {
        }
    }
}

namespace Agilent.SA.Measurements.ChannelPower
{
    public class DigitalVideoChpMeasurement : MeasurementBase
    {
        public DigitalVideoChpMeasurement(ApplicationBase app, MeasConfig config, MeasMode mode) : base("CHP", app)
        {
        }
    }
}

namespace Agilent.SA.Measurements.Sem
{
    public class DigitalVideoSem : MeasurementBase
    {
        public DigitalVideoSem(ApplicationBase app, MeasConfig config, MeasMode mode, int offsets) : base("SEM", app)
        {
        }
    }
}

namespace Agilent.SA.Measurements.SpuriousEmission
{
    public class DigitalVideoSpuriousEmission : MeasurementBase
    {
        public DigitalVideoSpuriousEmission(ApplicationBase app, MeasConfig config, MeasMode mode) : base("SPUR", app)
        {
        }
    }
}

namespace Agilent.SA.Measurements.MonitorSpectrum
{
    public class DigitalVideoMonitorSpectrum : MeasurementBase
    {
        public DigitalVideoMonitorSpectrum(string name, ApplicationBase app, MeasConfig config) : base(name, app)
        {
        }
    }
}

namespace Agilent.SA.Measurements.EVMDigitalVideoMeasurement
{
    public class EVMDigitalVideoMeasurement : IQCaptureMeasurement
    {
        public EVMDigitalVideoMeasurement(string name, ApplicationBase app, MeasConfig config) : base(name, app)
        {
        }
    }
}

namespace Agilent.SA.Measurements.T2EVMMeasurement
{
    public class T2EVMMeasurement : IQCaptureMeasurement
    {
        private static readonly string[] T2Keys = { "Version", "Transmission Mode", "DVB-T2 Auto Tune Flag" };

        public T2EVMMeasurement(string name, ApplicationBase app, MeasConfig config) : base(name, app)
        {
        }

        /// <summary>Writes the mode's DVB-T2 settings.</summary>
        public void DoExportFile(string path)
        {
            ExportSettings(path, T2Keys);
        }

        public void DoImportFile(string path)
        {
            ImportSettings(path, T2Keys);
        }
    }
}

namespace Agilent.SA.Measurements.Waveform
{
    public class WaveformMeasConfig
    {
        public bool Support_RF2_Input_75ohm { get; set; }
        public bool SupportAmpcor { get; set; }
    }

    public class DigitalVideoWaveform : IQCaptureMeasurement
    {
        public DigitalVideoWaveform(ApplicationBase app, WaveformMeasConfig config) : base("WAV", app)
        {
        }

        /// <summary>Writes the DVB channel settings (the channel table).</summary>
        public void DoExportFile(string path)
        {
            ExportSettings(path, DVBCommonStateFactory.Keys);
        }

        public void DoImportFile(string path)
        {
            ImportSettings(path, DVBCommonStateFactory.Keys);
        }
    }
}
