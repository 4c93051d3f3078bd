using System.Linq;
using System.Windows.Forms;
using Agilent.SA.DigitalVideo;
using Agilent.SA.Measurements;
using Agilent.SA.Types;
using Keysight.SA.Data;
using Xunit;

namespace DigitalVideo.Tests
{
    public class StartStopTests
    {
        [Fact]
        public void StartShowsTheViewWithTheMeasurementsAndSpectrumCurrent()
        {
            using (var instrument = new Instrument())
            {
                Assert.Equal("DigitalVideoMainForm", instrument.Form.Text);
                Assert.Contains(Descendants(instrument.Form), c => c is DigitalVideoAppDisplay);
                // A fresh start creates these eight measurements and no EVMT2, and leaves SPEC as
                // the current one.
                foreach (string name in new[] { "CHP", "ACP", "CCDF", "SEM", "EVM", "SPUR", "SPEC", "WAV" })
                    Assert.NotNull(instrument.App.GetMeasurement(name));
                Assert.Null(instrument.App.GetMeasurement("EVMT2"));
                Assert.False((bool)instrument.PlatformDatabase["DVBT2License"]);
                Assert.Equal("SPEC", instrument.Scpi(":CONF?"));
            }
        }

        [Fact]
        public void StartSetsTheExternalGainsAndCorrectionsAndStopTurnsCorrectionsOff()
        {
            // No using block here, because the application is still checked after Dispose.
            var instrument = new Instrument();
            DigitalVideoApplication app = instrument.App;
            // At start only the preamp external gain is enabled, and both gain selections point at
            // it.
            Assert.True(instrument.Param<IRelativeAmplitudeParameter>("ExtGainPreampDb").Enabled);
            Assert.False(instrument.Param<IRelativeAmplitudeParameter>("ExtGainMsDb").Enabled);
            Assert.False(instrument.Param<IRelativeAmplitudeParameter>("ExtGainBtsDb").Enabled);
            Assert.Equal(ExtGain.ExtGainPreampDb, instrument.Param<IEnumParameter>("ExtGainEnum").Value);
            Assert.Equal(ExtGain.ExtGainPreampDb, instrument.Param<IEnumParameter>("ExternalGainValueSelection").Value);
            Assert.True(app.AmplitudeCorrectionsOn);

            instrument.Dispose();
            // Stopping turns amplitude corrections off.
            Assert.False(app.AmplitudeCorrectionsOn);
        }

        [Fact]
        public void CloseReleasesTheCaptureBufferAndRemovesTheHandlers()
        {
            var instrument = new Instrument();
            DigitalVideoApplication app = instrument.App;
            instrument.Scpi(":CONF:CCDF");
            instrument.Scpi(":FEED:DATA:STOR");
            var buffer = app.CaptureBuffer;
            Assert.True(buffer.Length > 0);

            instrument.Dispose();
            Assert.Null(app.CaptureBuffer);
            // Closing drops the application's buffer, and the object held here is emptied as well.
            Assert.Equal(0, buffer.Length);
            // Handlers are gone: a DVB-T2 choice without the licence is no longer put back, and
            // an inactive licence event no longer reaches the platform database.
            var radioStd = app.DataDictionary.SafeGet<IEnumParameter>("Radio Std");
            radioStd.Value = StateFactoryDigitalVideoModeSetup.enumRadioStd.DVBT2;
            Assert.Equal(StateFactoryDigitalVideoModeSetup.enumRadioStd.DVBT2, radioStd.Value);
            var platformDatabase = (System.Collections.Hashtable)app.DataDictionary["PlatformDatabase"];
            // Set to true first, so that a handler still attached would show by clearing it.
            platformDatabase["DVBT2License"] = true;
            ((Agilent.SA.LicenseHandlerInterfaces.StandInLicenseHandler)Agilent.SA.LicenseHandlerInterfaces.LicenseHandlerHelper.GetLicenseHandler()).RaiseStateChanged("DigitalVideo");
            Assert.True((bool)platformDatabase["DVBT2License"]);
        }

        /// <summary>
        /// Lists every nested control, each parent before its children; the control passed in is
        /// not included.
        /// </summary>
        private static Control[] Descendants(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c))).ToArray();
        }
    }
}
