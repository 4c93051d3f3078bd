using System;

using Agilent.SA.Application;
using Keysight.SA.Data;
using Agilent.SA.Serialize;

namespace Agilent.SA.DigitalVideo
{
	/// <summary>
	/// The mode setup parameters: radio standard, radio bandwidth, the DVB-T2 version and
	/// transmission mode, and the DVB-T2 auto tune flag, with their SCPI.
	/// </summary>
	public class StateFactoryDigitalVideoModeSetup : StateFactory
	{
		public enum enumRadioStd { DVBT, DVBH, DVBT2 }
		public enum enumRadioBW { E1700000, E5000000, E6000000, E7000000, E8000000, E10000000 }
		public enum enumT2Version { V_1_1_1, V_1_2_1, V_1_3_1 }
		public enum enumT2TransMode { SISO, MISO }

		private const string RadioStdScpi = "[:SENSe]:RADio:STANdard";

		private IEnumParameter m_radioStd;
		private IEnumParameter m_radioBW;
		private IEnumParameter m_t2Version;
		private IEnumParameter m_t2TransMode;
		private IBooleanParameter m_t2AutoTune;

		public StateFactoryDigitalVideoModeSetup(IDataDictionary data)
			: base(data)
		{
		}

		/// <summary>
		/// Must run before CreateScpi, which aliases the fields set here; otherwise those aliases
		/// would get null parameters.
		/// </summary>
		protected override void CreateParameters()
		{
			m_radioStd = AddEnum("Radio Std", enumRadioStd.DVBT);
			m_radioBW = AddEnum("Radio BW", enumRadioBW.E8000000);
			m_t2Version = AddEnum("Version", enumT2Version.V_1_1_1);
			m_t2TransMode = AddEnum("Transmission Mode", enumT2TransMode.SISO);

			// Built by hand because AddEnum makes only enum parameters, but it takes the same
			// steps.
			m_t2AutoTune = new BooleanParameter();
			m_t2AutoTune.Key = "DVB-T2 Auto Tune Flag";
			m_t2AutoTune.DefaultValue = false;
			m_t2AutoTune.Value = m_t2AutoTune.DefaultValue;
			m_t2AutoTune.SaveRecallType = SaveRecallType.Setting;
			Data.Add(m_t2AutoTune.Key, m_t2AutoTune);
		}

		protected override void CreateScpi(ScpiExtender scpi)
		{
			// Every header extends RadioStdScpi, so changing that constant moves all five
			// commands.
			scpi.SetScpiAlias(m_radioStd, RadioStdScpi, true, true);
			scpi.SetScpiAlias(m_radioBW, RadioStdScpi + ":BANDwidth", true, true);
			scpi.SetScpiAlias(m_t2Version, RadioStdScpi + ":T2:VERSion", true, true);
			scpi.SetScpiAlias(m_t2TransMode, RadioStdScpi + ":T2:TMODe", true, true);
			scpi.SetScpiAlias(m_t2AutoTune, RadioStdScpi + ":T2:ATUNe", true, true);
		}

		private IEnumParameter AddEnum<T>(string key, T defaultValue) where T : struct
		{
			IEnumParameter param = new EnumParameter<T>(true, null);
			param.Key = key;
			param.DefaultValue = defaultValue;
			// The value starts at the default, and each parameter is saved and recalled as a
			// setting.
			param.Value = param.DefaultValue;
			param.SaveRecallType = SaveRecallType.Setting;
			Data.Add(key, param);
			return param;
		}
	}
}
