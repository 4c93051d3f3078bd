using System;
using System.IO;
using System.Reflection;
using Agilent.SA.Application;
using Agilent.SA.Application.ResourceCatalog.files.Common;
using Agilent.SA.DigitalVideo;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.Measurements;
using Keysight.SA.Data;
using Xunit;

namespace DigitalVideo.Tests
{
    public class ScpiTests
    {
        /// <summary>
        /// Reads a private instance field by name. If that field is renamed, GetField returns null
        /// and the call throws NullReferenceException.
        /// </summary>
        private static T Field<T>(DigitalVideoApplication app, string name) =>
            (T)typeof(DigitalVideoApplication).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(app);

        [Fact]
        public void WithoutTheLicenceEvmT2IsGoneAndDvbT2IsRefused()
        {
            using (var instrument = new Instrument())
            {
                instrument.Scpi(":CONF:EVMT2");
                // Without the licence the EVMT2 header does not exist at all, so the error is an
                // undefined header rather than a conflict.
                Assert.Equal("-113,\"Undefined header\"", instrument.Scpi(":SYST:ERR?"));

                instrument.Scpi(":RAD:STAN DVBH");
                // The refused DVB-T2 choice leaves the previous value, DVBH, in place and queues
                // exactly one error. The following query finds the queue empty.
                instrument.Scpi(":RAD:STAN DVBT2");
                Assert.Equal("DVBH", instrument.Scpi(":RAD:STAN?"));
                Assert.Equal("-221,\"Settings conflict;No license for DVB-T2\"", instrument.Scpi(":SYST:ERR?"));
                Assert.Equal("0,\"No error\"", instrument.Scpi(":SYST:ERR?"));

                instrument.Scpi("*RST");
                // A reset does not create EVMT2 when there is no licence.
                Assert.Null(instrument.App.GetMeasurement("EVMT2"));
            }
        }

        [Fact]
        public void AnInactiveLicenceEventClearsTheDvbT2Flag()
        {
            using (var instrument = new Instrument().WithDvbT2Flags())
            {
                ((StandInLicenseHandler)LicenseHandlerHelper.GetLicenseHandler()).RaiseStateChanged("DigitalVideo");
                Assert.False((bool)instrument.PlatformDatabase["DVBT2License"]);
                Assert.True((bool)instrument.PlatformDatabase["DVBT2LiteLicense"]);
                instrument.Scpi(":RAD:STAN DVBT2");
                Assert.Equal("DVBT", instrument.Scpi(":RAD:STAN?"));
            }
        }

        [Fact]
        public void WithTheFlagsEvmT2StaysDisabledUntilDvbT2AndEachStandardDisablesOneEvm()
        {
            using (var instrument = new Instrument(new FlaggedForm()))
            {
                IMeasurement evm = instrument.App.GetMeasurement("EVM");
                IMeasurement evmT2 = instrument.App.GetMeasurement("EVMT2");
                Assert.False(evmT2.Enabled);
                instrument.Scpi(":CONF:EVMT2");
                // EVMT2 exists under these flags but stays disabled until the standard is DVBT2,
                // so configuring it is refused with -221.
                Assert.StartsWith("-221", instrument.Scpi(":SYST:ERR?"));

                instrument.Scpi(":RAD:STAN DVBT2");
                Assert.True(evmT2.Enabled);
                // DVBT2 swaps which EVM is enabled and leaves the other measurements, such as CHP,
                // alone.
                Assert.False(evm.Enabled);
                Assert.True(instrument.App.GetMeasurement("CHP").Enabled);
                instrument.Scpi(":CONF:EVMT2");
                Assert.Equal("EVMT2", instrument.Scpi(":CONF?"));

                instrument.Scpi(":RAD:STAN DVBH");
                Assert.True(evm.Enabled);
                Assert.False(evmT2.Enabled);

                instrument.Scpi(":RAD:STAN DVBT2");
                instrument.Scpi("*RST");
                // A reset keeps the same EVMT2 object and only disables it again, since the
                // standard returns to DVBT.
                Assert.Same(evmT2, instrument.App.GetMeasurement("EVMT2"));
                Assert.False(evmT2.Enabled);
                Assert.True(evm.Enabled);
            }
        }

        [Fact]
        public void SwitchingMeasurementResetsTheLimitResultAndGatesTheDataSource()
        {
            using (var instrument = new Instrument())
            {
                instrument.Scpi(":CONF:CCDF");
                instrument.Scpi(":FEED:SOUR FEED_CAPTURE");
                // The value is set through FEED:SOUR and read back through SENS:FEED:DATA, so both
                // headers reach one setting.
                Assert.Equal("FEED_CAPTURE", instrument.Scpi(":SENS:FEED:DATA?"));
                instrument.Param<IBooleanParameter>("Calculate Climits Fail").Value = false;
                Assert.Equal("0", instrument.Scpi(":CALC:CLIM:FAIL?"));

                instrument.Scpi(":CONF:CHP");
                // Changing measurement sets the limit fail result back to 1 and the data source
                // back to FEED_RF.
                Assert.Equal("1", instrument.Scpi(":CALC:CLIM:FAIL?"));
                Assert.Equal("FEED_RF", instrument.Scpi(":FEED:DATA?"));
                instrument.Scpi(":FEED:DATA FEED_CAPTURE");
                // CHP refuses the capture source; the setting stays at FEED_RF. WAV accepts it.
                Assert.Equal("-221,\"Settings conflict\"", instrument.Scpi(":SYST:ERR?"));
                Assert.Equal("FEED_RF", instrument.Scpi(":FEED:SOURce?"));

                instrument.Scpi(":CONF:WAV");
                instrument.Scpi(":FEED:DATA FEED_CAPTURE");
                Assert.Equal("FEED_CAPTURE", instrument.Scpi(":FEED:DATA?"));
            }
        }

        [Fact]
        public void StoringFillsTheCaptureBufferOnlyForCaptureMeasurements()
        {
            // Acquire is static and shared by every test, so the original is kept here and put
            // back in the finally block.
            Func<float[]> receiver = StandInReceiver.Acquire;
            try
            {
                using (var instrument = new Instrument())
                {
                    IBooleanParameter valid = Field<IBooleanParameter>(instrument.App, "m_isCaptureBufferValid");
                    StandInReceiver.Acquire = () => new float[] { 0.5f, -0.25f, 0.125f };
                    instrument.Scpi(":CONF:CCDF");
                    instrument.Scpi(":FEED:DATA:STOR");
                    var stored = instrument.App.CaptureBuffer;
                    Assert.Equal(3, stored.Length);
                    Assert.True(valid.Value);

                    // CHP does not use the capture buffer, so storing under it leaves both the
                    // buffer object and the valid flag untouched.
                    instrument.Scpi(":CONF:CHP");
                    instrument.Scpi(":FEED:DATA:STOR");
                    Assert.Same(stored, instrument.App.CaptureBuffer);
                    Assert.True(valid.Value);

                    StandInReceiver.Acquire = () => new float[0];
                    instrument.Scpi(":CONF:EVM");
                    instrument.Scpi(":SENS:FEED:SOUR:STOR");
                    // An empty acquisition leaves an empty buffer and clears the valid flag. The
                    // object kept from the first store now also reports length 0.
                    Assert.Equal(0, instrument.App.CaptureBuffer.Length);
                    Assert.False(valid.Value);
                    Assert.Equal(0, stored.Length);
                }
            }
            finally
            {
                StandInReceiver.Acquire = receiver;
            }
        }

        [Fact]
        public void PresetRestoresDefaultsAndGatesThePreampByThePlatform()
        {
            using (var instrument = new Instrument())
            {
                var preamp = instrument.Param<IBooleanParameter>("Internal Preamp");
                var preampBand = instrument.Param<IEnumParameter>("Internal Preamp Band");
                Assert.True(preamp.Enabled);
                Assert.Equal(ApplicationResourceHelper.GetMessage(CommonResources.ELE_ExtBoard_INT_Preamp), preamp.DisabledErrorMessage);

                instrument.Scpi(":RAD:STAN DVBH");
                instrument.Scpi(":RAD:STAN:BAND E5000000");
                instrument.Scpi(":RAD:STAN:T2:ATUN ON");
                instrument.Scpi(":CONF:CCDF");
                instrument.Scpi(":FEED:DATA FEED_CAPTURE");
                // Set before the reset. After *RST, a zero maximum preamp frequency disables the
                // preamp and its band, with the English "available" message.
                instrument.PlatformDatabase["PreampMaxFreq"] = 0.0;
                instrument.Scpi("*RST");
                // Preset restores DVBT, E8000000, auto tune off and FEED_RF, and still creates no
                // EVMT2 without the licence.
                Assert.Equal("DVBT", instrument.Scpi(":RAD:STAN?"));
                Assert.Equal("E8000000", instrument.Scpi(":RAD:STAN:BAND?"));
                Assert.Equal("0", instrument.Scpi(":RAD:STAN:T2:ATUN?"));
                Assert.Equal("FEED_RF", instrument.Scpi(":FEED:DATA?"));
                Assert.False(preamp.Enabled || preampBand.Enabled);
                string english = ApplicationResourceHelper.GetEnglishMessage(CommonResources.ELE_ExtBoard_INT_Preamp_available);
                Assert.Equal(english, preamp.DisabledErrorMessage);
                Assert.Equal(english, preampBand.DisabledErrorMessage);
                Assert.Null(instrument.App.GetMeasurement("EVMT2"));
            }
        }

        [Fact]
        public void ModeSetupCommandsSetAndQueryInLongOrShortForm()
        {
            using (var instrument = new Instrument().WithDvbT2Flags())
            {
                // Headers accept long or short forms in any case, with or without the leading
                // colon. Values such as dvbt2 and 1 are accepted too.
                instrument.Scpi(":SENSe:RADio:STANdard dvbt2");
                instrument.Scpi(":rad:stan:bandwidth E1700000");
                instrument.Scpi(":RAD:STAN:T2:VERSion V_1_3_1");
                instrument.Scpi("RAD:STAN:T2:TMOD MISO");
                instrument.Scpi(":RAD:STAN:T2:ATUNe 1");
                Assert.Equal("DVBT2", instrument.Scpi(":SENS:RAD:STAN?"));
                Assert.Equal("E1700000", instrument.Scpi(":RAD:STAN:BAND?"));
                Assert.Equal("V_1_3_1", instrument.Scpi(":RAD:STAN:T2:VERS?"));
                Assert.Equal("MISO", instrument.Scpi(":RAD:STAN:T2:TMOD?"));
                Assert.Equal("1", instrument.Scpi(":RAD:STAN:T2:ATUN?"));
                Assert.Equal("0,\"No error\"", instrument.Scpi(":SYST:ERR?"));

                // Each bad command queues its own error, and the queue returns them oldest first.
                // STANDARDS is longer than the long form and counts as an undefined header.
                instrument.Scpi(":RAD:STAN DVBX");
                instrument.Scpi(":RAD:STAN:T2:ATUN MAYBE");
                instrument.Scpi(":RAD:STANDARDS DVBT");
                Assert.Equal("-224,\"Illegal parameter value\"", instrument.Scpi(":SYST:ERR?"));
                Assert.Equal("-224,\"Illegal parameter value\"", instrument.Scpi(":SYST:ERR?"));
                Assert.Equal("-113,\"Undefined header\"", instrument.Scpi(":SYST:ERR?"));
                // None of the rejected commands changed the standard.
                Assert.Equal("DVBT2", instrument.Scpi(":RAD:STAN?"));
            }
        }

        [Fact]
        public void T2ConfigAndChannelTableFilesStoreAndLoadTheSettings()
        {
            // GetTempFileName creates each file empty; both are deleted in finally even if an
            // assertion fails.
            string t2Config = Path.GetTempFileName();
            string channelTable = Path.GetTempFileName();
            try
            {
                using (var instrument = new Instrument())
                {
                    instrument.Scpi(":RAD:STAN:T2:VERS V_1_2_1");
                    instrument.Scpi(":RAD:STAN:T2:TMOD MISO");
                    instrument.Scpi(":MMEMory:STORe:T2Config \"" + t2Config + "\"");
                    instrument.Scpi(":DIAG:FREQ:CHAN:NUM 42");
                    instrument.Scpi(":FREQ:CHAN:TABL:BPAL 3");
                    instrument.Scpi(":MMEM:STOR:CHT \"" + channelTable + "\"");

                    instrument.Scpi("*RST");
                    // The reset proves the load below really restores the version and mode, not
                    // just leaves them as they were.
                    Assert.Equal("V_1_1_1", instrument.Scpi(":RAD:STAN:T2:VERS?"));
                    instrument.Scpi(":MMEM:LOAD:T2C \"" + t2Config + "\"");
                    Assert.Equal("V_1_2_1", instrument.Scpi(":RAD:STAN:T2:VERS?"));
                    Assert.Equal("MISO", instrument.Scpi(":RAD:STAN:T2:TMOD?"));

                    // The channel number is changed before loading so the table load is seen
                    // putting back 42.
                    instrument.Scpi(":DIAG:FREQ:CHAN:NUM 7");
                    instrument.Scpi(":MMEMory:LOAD:CHTable \"" + channelTable + "\"");
                    Assert.Equal("42", instrument.Scpi(":DIAGnostic:FREQuency:CHANnel:NUMber?"));
                    Assert.Equal("3", instrument.Scpi(":SENS:FREQ:CHAN:TABL:BPAL:SEL?"));
                    Assert.Equal("0,\"No error\"", instrument.Scpi(":SYST:ERR?"));
                }
            }
            finally
            {
                File.Delete(t2Config);
                File.Delete(channelTable);
            }
        }

        [Fact]
        public void NoiseFloorPreselectorAndChannelCommandsReachTheirSettings()
        {
            using (var instrument = new Instrument())
            {
                Assert.Equal("0", instrument.Scpi(":CORR:NOIS:FLO?"));
                instrument.Scpi(":SENSe:CORRection:NOISe:FLOor ON");
                Assert.Equal("1", instrument.Scpi(":CORR:NOIS:FLO?"));

                // The preselector centre object is created only on the first :POW:PCEN.
                Assert.Null(Field<CommonPreselectorCenter>(instrument.App, "m_commonPreselCenter"));
                instrument.Scpi(":POW:PCEN");
                Assert.NotNull(Field<CommonPreselectorCenter>(instrument.App, "m_commonPreselCenter"));

                instrument.Scpi(":FREQ:CHAN:STEP 2");
                instrument.Scpi(":FREQuency:CHANnel:TABLe 1");
                Assert.Equal(2.0, instrument.Param<IDoubleParameter>("DVB Channel Number Step").Value);
                Assert.Equal("1", instrument.Scpi(":FREQ:CHAN:TABL:SEL?"));
                Assert.Equal("0,\"No error\"", instrument.Scpi(":SYST:ERR?"));
            }
        }
    }
}
