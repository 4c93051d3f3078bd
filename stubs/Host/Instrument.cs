// Stand-in for the host's instrument services: the service registry, the system data
// (the platform database with the instrument's facts), the message service, the state
// manager, the instrument's capabilities and the host's SCPI string constants.
using System;
using System.Collections;
using System.Collections.Generic;
using Agilent.SA.Application;
using Agilent.SA.InstInterfaces;
using Keysight.Ccl.Api.UI.Scpi;
using Keysight.SA.Data;

namespace Agilent.SA.InstInterfaces
{
    public enum ScpiStatusNumber
    {
        NoError = 0,
        MissingParameter = -109,
        UndefinedHeader = -113,
        ExecutionError = -200,
        SettingsConflict = -221,
        IllegalParameterValue = -224,
    }

    public enum PresetType { Mode }

    public interface ISystemDataService
    {
        IDataDictionary DataDictionary { get; }
    }

    public interface IMessageService
    {
        void PostErrorMsg(ScpiStatusNumber number, string message);
    }

    public interface IStateManager
    {
        void Preset(PresetType type);
    }

    public static class InstrumentServiceProvider
    {
        private static readonly Dictionary<Type, object> Services = new Dictionary<Type, object>
        {
            { typeof(ISystemDataService), new SystemDataService() },
        };

        public static T GetService<T>() where T : class
        {
            object service;
            return Services.TryGetValue(typeof(T), out service) ? (T)service : null;
        }

        internal static void Register<T>(T service) where T : class
        {
            Services[typeof(T)] = service;
        }
    }

    /// <summary>The stand-in instrument's facts: a preamp up to 3.6 GHz and no DVB-T2 licence.</summary>
    internal class SystemDataService : ISystemDataService
    {
        public SystemDataService()
        {
            DataDictionary = new DataDictionary("System", null);
            DataDictionary.Add("PlatformDatabase", new Hashtable
            {
                { "PreampMaxFreq", 3.6e9 },
                { "DVBT2License", false },
                { "DVBT2LiteLicense", false },
            });
        }

        public IDataDictionary DataDictionary { get; }
    }

    /// <summary>The SCPI error queue; each error is also shown in the form's status line.</summary>
    internal class MessageService : IMessageService
    {
        private static readonly Dictionary<ScpiStatusNumber, string> Texts = new Dictionary<ScpiStatusNumber, string>
        {
            { ScpiStatusNumber.MissingParameter, "Missing parameter" },
            { ScpiStatusNumber.UndefinedHeader, "Undefined header" },
            { ScpiStatusNumber.ExecutionError, "Execution error" },
            { ScpiStatusNumber.SettingsConflict, "Settings conflict" },
            { ScpiStatusNumber.IllegalParameterValue, "Illegal parameter value" },
        };

        private readonly Queue<string> _queue = new Queue<string>();
        private readonly Action<string> _show;

        internal MessageService(Action<string> show)
        {
            _show = show;
        }

        public void PostErrorMsg(ScpiStatusNumber number, string message)
        {
            string text = Texts[number] + (string.IsNullOrEmpty(message) ? string.Empty : ";" + message);
            _queue.Enqueue((int)number + ",\"" + text + "\"");
            _show(text);
        }

        internal string Next()
        {
            return _queue.Count == 0 ? "0,\"No error\"" : _queue.Dequeue();
        }
    }

    internal class StateManager : IStateManager
    {
        private readonly ApplicationBase _app;

        internal StateManager(ApplicationBase app)
        {
            _app = app;
        }

        public void Preset(PresetType type)
        {
            _app.Preset(false);
        }
    }
}

namespace Agilent.SA.Utils
{
    /// <summary>The stand-in instrument has attenuators, an internal preamp and a preselector, and no RF input ranging.</summary>
    public static class IoUtils
    {
        public static bool AttenIsAvailable => true;
        public static bool InternalPreampAvailable => true;
        public static bool PreselScpiAvailable => true;
        public static bool RFInputPowerRangingAvailable => false;
    }

    public static class LicenseUtil
    {
        /// <summary>The licence that would forbid disk access is refused, so access is allowed.</summary>
        public static bool IsDiskAccessAllowed => true;
    }
}

namespace Agilent.SA.Types
{
    public enum DataSourceSoapp { FEED_RF, FEED_CAPTURE }

    public enum PowRfRangeOptCommandType { ATTenuation }

    public enum ExtGain { ExtGainPreampDb, ExtGainMsDb, ExtGainBtsDb }

    public enum PreampBand { LOW, FULL }

    public enum DVBTType { DVBT2, DVBT2Lite }
}

namespace Xsa.Measurement.Core
{
    public static class DataCollector
    {
        /// <summary>Puts the source's result parameters into the container's data.</summary>
        public static void Collect(Common.DR.CalcClimitsFail source, IDataContainer container, bool shared, ScpiExtender scpi)
        {
            container.DataDictionary.Add("Calculate Climits Fail", source.Result);
        }
    }
}

namespace Common.DR
{
    /// <summary>The limit-test result, read by :CALCulate:CLIMits:FAIL?.</summary>
    public class CalcClimitsFail
    {
        public CalcClimitsFail(ApplicationBase app)
        {
        }

        internal BooleanParameter Result { get; private set; }

        public void InitializeDataObject()
        {
            Result = new BooleanParameter { Key = "Calculate Climits Fail", DefaultValue = true, Value = true };
        }

        public void AddScpi(ScpiTree tree)
        {
            ScpiNode calculate = tree.FindNode("CALCulate") ?? tree.AddChild(new ScpiNode("CALCulate", null, null));
            calculate.AddChild(new ScpiNode("CLIMits", null, null))
                .AddChild(new ScpiNode("FAIL", null, new ScpiQuery(() => Result.Value ? "1" : "0")));
        }
    }

    public class CalcDataCompPeak
    {
        public CalcDataCompPeak(int maxTraceIndex, bool enabled, ApplicationBase app)
        {
        }

        public void AddScpi(ScpiTree tree)
        {
        }
    }

    public static class ApplicationScpiStrings
    {
        public const string IsBandZero = ":SYSTem:BAND:ZERO";
    }

    public static class ScpiStrings
    {
        public const string SensFreqCent = "[:SENSe]:FREQuency:CENTer";
        public const string SensFreqCentStep = "[:SENSe]:FREQuency:CENTer:STEP[:INCRement]";
        public const string SensFreqCentStepAuto = "[:SENSe]:FREQuency:CENTer:STEP:AUTO";
        public const string SensPowRfAtt = "[:SENSe]:POWer[:RF]:ATTenuation";
        public const string SensPowRfAttAuto = "[:SENSe]:POWer[:RF]:ATTenuation:AUTO";
        public const string SensPowRfAttStep = "[:SENSe]:POWer[:RF]:ATTenuation:STEP[:INCRement]";
        public const string SensPowRfEatt = "[:SENSe]:POWer[:RF]:EATTenuation";
        public const string SensPowRfEattStat = "[:SENSe]:POWer[:RF]:EATTenuation:STATe";
        public const string SensPowRfGainBand = "[:SENSe]:POWer[:RF]:GAIN:BAND";
        public const string SensPowRfGainStat = "[:SENSe]:POWer[:RF]:GAIN[:STATe]";
        public const string SensPowRfPadj = "[:SENSe]:POWer[:RF]:PADJust";
        public const string SensPowRfPcen = "[:SENSe]:POWer[:RF]:PCENter";
        public const string SensPowRfRangAuto = "[:SENSe]:POWer[:RF]:RANGe:AUTO";
        public const string SensPowRfRangOptAtt = "[:SENSe]:POWer[:RF]:RANGe:OPTimize:ATTenuation";
        public const string SensPowRfRange = "[:SENSe]:POWer[:RF]:RANGe";
        public const string SensPowRfRangeMixOffset = "[:SENSe]:POWer[:RF]:RANGe:MIXer:OFFSet";
        public const string SensVoltIqIRangLev = "[:SENSe]:VOLTage:IQ:RANGe[:UPPer]";
        public const string SensVoltIqMirr = "[:SENSe]:VOLTage:IQ:MIRRored";
        public const string SensVoltIqQRangLev = "[:SENSe]:VOLTage:IQ:Q:RANGe[:UPPer]";
        public const string SensVoltIqRangAuto = "[:SENSe]:VOLTage:IQ:RANGe:AUTO";
        public const string ServPowFeGain = ":SERVice:POWer:FE:GAIN";
        public const string ServPowFeGainMode = ":SERVice:POWer:FE:GAIN:MODE";
        public const string TrigSeqAiqmBand = ":TRIGger[:SEQuence]:AIQMag:BANDwidth";
        public const string TrigSeqAiqmCent = ":TRIGger[:SEQuence]:AIQMag:CENTer";
        public const string TrigSeqAiqmDel = ":TRIGger[:SEQuence]:AIQMag:DELay";
        public const string TrigSeqAiqmDelStat = ":TRIGger[:SEQuence]:AIQMag:DELay:STATe";
        public const string TrigSeqAiqmLev = ":TRIGger[:SEQuence]:AIQMag:LEVel";
        public const string TrigSeqAiqmSlop = ":TRIGger[:SEQuence]:AIQMag:SLOPe";
        public const string TrigSeqAtrStat = ":TRIGger[:SEQuence]:ATRigger:STATe";
        public const string TrigSeqAtrTime = ":TRIGger[:SEQuence]:ATRigger";
        public const string TrigSeqExtDel = ":TRIGger[:SEQuence]:EXTernal1:DELay";
        public const string TrigSeqExtDelComp = ":TRIGger[:SEQuence]:EXTernal1:DELay:COMPensation";
        public const string TrigSeqExtDelStat = ":TRIGger[:SEQuence]:EXTernal1:DELay:STATe";
        public const string TrigSeqExtLev = ":TRIGger[:SEQuence]:EXTernal1:LEVel";
        public const string TrigSeqExtSlop = ":TRIGger[:SEQuence]:EXTernal1:SLOPe";
        public const string TrigSeqFramAdj = ":TRIGger[:SEQuence]:FRAMe:ADJust";
        public const string TrigSeqFramDel = ":TRIGger[:SEQuence]:FRAMe:DELay";
        public const string TrigSeqFramDelStat = ":TRIGger[:SEQuence]:FRAMe:DELay:STATe";
        public const string TrigSeqFramOffs = ":TRIGger[:SEQuence]:FRAMe:OFFSet";
        public const string TrigSeqFramOffsDispRes = ":TRIGger[:SEQuence]:FRAMe:OFFSet:DISPlay:RESet";
        public const string TrigSeqFramPer = ":TRIGger[:SEQuence]:FRAMe:PERiod";
        public const string TrigSeqFramSync = ":TRIGger[:SEQuence]:FRAMe:SYNC";
        public const string TrigSeqFramSyncHold = ":TRIGger[:SEQuence]:FRAMe:SYNC:HOLDoff";
        public const string TrigSeqFramSyncHoldStat = ":TRIGger[:SEQuence]:FRAMe:SYNC:HOLDoff:STATe";
        public const string TrigSeqHold = ":TRIGger[:SEQuence]:HOLDoff";
        public const string TrigSeqHoldStat = ":TRIGger[:SEQuence]:HOLDoff:STATe";
        public const string TrigSeqIdemDel = ":TRIGger[:SEQuence]:IDEMod:DELay";
        public const string TrigSeqIdemDelStat = ":TRIGger[:SEQuence]:IDEMod:DELay:STATe";
        public const string TrigSeqIdemLev = ":TRIGger[:SEQuence]:IDEMod:LEVel";
        public const string TrigSeqIdemSlop = ":TRIGger[:SEQuence]:IDEMod:SLOPe";
        public const string TrigSeqIinpDel = ":TRIGger[:SEQuence]:IINPut:DELay";
        public const string TrigSeqIinpDelStat = ":TRIGger[:SEQuence]:IINPut:DELay:STATe";
        public const string TrigSeqIinpLev = ":TRIGger[:SEQuence]:IINPut:LEVel";
        public const string TrigSeqIinpSlop = ":TRIGger[:SEQuence]:IINPut:SLOPe";
        public const string TrigSeqIqmDel = ":TRIGger[:SEQuence]:IQMag:DELay";
        public const string TrigSeqIqmDelStat = ":TRIGger[:SEQuence]:IQMag:DELay:STATe";
        public const string TrigSeqIqmLev = ":TRIGger[:SEQuence]:IQMag:LEVel";
        public const string TrigSeqIqmSlop = ":TRIGger[:SEQuence]:IQMag:SLOPe";
        public const string TrigSeqLineDel = ":TRIGger[:SEQuence]:LINE:DELay";
        public const string TrigSeqLineDelStat = ":TRIGger[:SEQuence]:LINE:DELay:STATe";
        public const string TrigSeqLineSlop = ":TRIGger[:SEQuence]:LINE:SLOPe";
        public const string TrigSeqQdemDel = ":TRIGger[:SEQuence]:QDEMod:DELay";
        public const string TrigSeqQdemDelStat = ":TRIGger[:SEQuence]:QDEMod:DELay:STATe";
        public const string TrigSeqQdemLev = ":TRIGger[:SEQuence]:QDEMod:LEVel";
        public const string TrigSeqQdemSlop = ":TRIGger[:SEQuence]:QDEMod:SLOPe";
        public const string TrigSeqQinpDel = ":TRIGger[:SEQuence]:QINPut:DELay";
        public const string TrigSeqQinpDelStat = ":TRIGger[:SEQuence]:QINPut:DELay:STATe";
        public const string TrigSeqQinpLev = ":TRIGger[:SEQuence]:QINPut:LEVel";
        public const string TrigSeqQinpSlop = ":TRIGger[:SEQuence]:QINPut:SLOPe";
        public const string TrigSeqRfbDel = ":TRIGger[:SEQuence]:RFBurst:DELay";
        public const string TrigSeqRfbDelComp = ":TRIGger[:SEQuence]:RFBurst:DELay:COMPensation";
        public const string TrigSeqRfbDelStat = ":TRIGger[:SEQuence]:RFBurst:DELay:STATe";
        public const string TrigSeqRfbFselStat = ":TRIGger[:SEQuence]:RFBurst:FSELective[:STATe]";
        public const string TrigSeqRfbLevAbs = ":TRIGger[:SEQuence]:RFBurst:LEVel:ABSolute";
        public const string TrigSeqRfbLevRel = ":TRIGger[:SEQuence]:RFBurst:LEVel:RELative";
        public const string TrigSeqRfbLevType = ":TRIGger[:SEQuence]:RFBurst:LEVel:TYPE";
        public const string TrigSeqRfbSlop = ":TRIGger[:SEQuence]:RFBurst:SLOPe";
        public const string TrigSeqVidDel = ":TRIGger[:SEQuence]:VIDeo:DELay";
        public const string TrigSeqVidDelStat = ":TRIGger[:SEQuence]:VIDeo:DELay:STATe";
        public const string TrigSeqVidLev = ":TRIGger[:SEQuence]:VIDeo:LEVel";
        public const string TrigSeqVidSlop = ":TRIGger[:SEQuence]:VIDeo:SLOPe";
    }
}
