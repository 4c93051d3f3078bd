using Agilent.SA.AppCommon;
using Agilent.SA.DigitalVideo;
using Keysight.SA.Data;
using Xunit;
using RadioStd = Agilent.SA.DigitalVideo.StateFactoryDigitalVideoModeSetup.enumRadioStd;

namespace DigitalVideo.Tests
{
    public class PanelTests
    {
        /// <summary>
        /// Shows the Mode Setup panel and hands back the form's soft key menu; later presses act on
        /// whichever panel that menu holds at the time.
        /// </summary>
        private static SoftKeyMenu ModeSetup(Instrument instrument)
        {
            instrument.Form.ShowModeSetup();
            return instrument.Form.SoftKeys;
        }

        /// <summary>
        /// A key counts as selected only when its back colour is exactly SelectedColor, not by any
        /// other state.
        /// </summary>
        private static bool Selected(SoftKeyMenu menu, int position) => menu.KeyButton(position).BackColor == SoftKeyMenu.SelectedColor;

        [Fact]
        public void ModeSetupReadsTheStandardAndBandwidthAndRestoresDefaults()
        {
            using (var instrument = new Instrument().WithDvbT2Flags())
            {
                SoftKeyMenu menu = ModeSetup(instrument);
                Assert.Equal("Mode Setup", menu.CurrentPanel.Title);
                // Key text is the label, a newline, then the value; DVBT and E8000000 are the
                // defaults that key 5 later restores.
                Assert.Equal("Radio Std\nDVBT", menu.KeyButton(0).Text);
                Assert.Equal("Radio BW\nE8000000", menu.KeyButton(1).Text);

                instrument.Scpi(":RAD:STAN DVBT2");
                instrument.Scpi(":RAD:STAN:T2:VERS V_1_2_1");
                instrument.Scpi(":RAD:STAN:T2:TMOD MISO");
                instrument.Scpi(":RAD:STAN:BAND E6000000");
                // For DVB-T2 the key adds the version and transmission mode in brackets, with
                // V_1_2_1 shown as V1.2.1.
                Assert.Equal("Radio Std\nDVBT2\n[V1.2.1 MISO]", menu.KeyButton(0).Text);
                Assert.Equal("Radio BW\nE6000000", menu.KeyButton(1).Text);

                // While help state is on, the press on key 5 leaves the standard at DVBT2. The
                // state is cleared before the second press, which then restores the defaults.
                AppHelpProvider.State = true;
                menu.Press(5);
                AppHelpProvider.State = false;
                Assert.Equal(RadioStd.DVBT2, instrument.Param<IEnumParameter>("Radio Std").Value);

                menu.Press(5);
                Assert.Equal("Radio Std\nDVBT", menu.KeyButton(0).Text);
                Assert.Equal("Radio BW\nE8000000", menu.KeyButton(1).Text);
            }
        }

        [Fact]
        public void RadioStdPanelHidesDvbT2WithoutTheLicenceAndSelectsTheChosenStandard()
        {
            // Without the flags only DVBT and DVBH are offered; key 2 is hidden, not merely
            // disabled.
            using (var instrument = new Instrument())
            {
                SoftKeyMenu menu = ModeSetup(instrument);
                menu.Press(0);
                Assert.Equal("Radio Std", menu.CurrentPanel.Title);
                Assert.True(menu.KeyButton(0).Visible && menu.KeyButton(1).Visible);
                Assert.False(menu.KeyButton(2).Visible);
                Assert.True(Selected(menu, 0));
                Assert.False(Selected(menu, 1));

                // Pressing a standard selects it but stays on this panel, so Return is needed to
                // check the Mode Setup key text.
                menu.Press(1);
                Assert.Equal(RadioStd.DVBH, instrument.Param<IEnumParameter>("Radio Std").Value);
                Assert.True(Selected(menu, 1));
                Assert.False(Selected(menu, 0));

                menu.Return();
                Assert.Equal("Radio Std\nDVBH", menu.KeyButton(0).Text);
            }
        }

        [Fact]
        public void RadioStdPanelDisablesDvbT2ForEvm()
        {
            using (var instrument = new Instrument().WithDvbT2Flags())
            {
                instrument.Scpi(":CONF:EVM");
                SoftKeyMenu menu = ModeSetup(instrument);
                menu.Press(0);
                Assert.True(menu.KeyButton(2).Visible);
                // Under EVM the DVB-T2 key is still shown, but it is disabled.
                Assert.False(menu.KeyButton(2).Enabled);
                Assert.True(menu.KeyButton(0).Enabled && menu.KeyButton(1).Enabled);
            }
        }

        [Fact]
        public void RadioStdPanelForEvmT2OffersOnlyDvbT2WithItsVersionAndOpensTheDvbT2Panel()
        {
            using (var instrument = new Instrument(new FlaggedForm()))
            {
                // The standard must be DVBT2 before EVMT2 is configured; until then EVMT2 is
                // disabled and refused.
                instrument.Scpi(":RAD:STAN DVBT2");
                instrument.Scpi(":CONF:EVMT2");
                Assert.Equal("EVMT2", instrument.Scpi(":CONF?"));
                SoftKeyMenu menu = ModeSetup(instrument);
                menu.Press(0);
                Assert.False(menu.KeyButton(0).Enabled || menu.KeyButton(1).Enabled);
                Assert.True(menu.KeyButton(2).Enabled);
                Assert.True(Selected(menu, 2));
                // Under EVMT2 only DVB-T2 can be chosen, and its key text follows the version as
                // soon as it is set by command.
                Assert.Equal("DVB-T2\n[V1.1.1 SISO]", menu.KeyButton(2).Text);

                instrument.Scpi(":RAD:STAN:T2:VERS V_1_3_1");
                Assert.Equal("DVB-T2\n[V1.3.1 SISO]", menu.KeyButton(2).Text);

                menu.Press(2);
                Assert.Equal("DVB-T2", menu.CurrentPanel.Title);
            }
        }

        [Fact]
        public void DvbT2PanelStepsTheTransmissionModeAndLocksBothKeysWhileAutoTuneIsOn()
        {
            using (var instrument = new Instrument().WithDvbT2Flags())
            {
                SoftKeyMenu menu = ModeSetup(instrument);
                menu.Press(0);
                // Choosing DVB-T2 both sets the standard and opens the DVB-T2 panel, where key 0
                // is Version and key 1 the transmission mode.
                menu.Press(2);
                Assert.Equal(RadioStd.DVBT2, instrument.Param<IEnumParameter>("Radio Std").Value);
                Assert.True(menu.KeyButton(0).Enabled && menu.KeyButton(1).Enabled);

                // Key 1 steps between the two modes from the default SISO: MISO, then back to
                // SISO.
                menu.Press(1);
                Assert.Equal("MISO", instrument.Scpi(":RAD:STAN:T2:TMOD?"));
                menu.Press(1);
                Assert.Equal("SISO", instrument.Scpi(":RAD:STAN:T2:TMOD?"));

                instrument.Scpi(":RAD:STAN:T2:ATUN ON");
                // The panel is opened afresh after auto tune is turned on, and only then are both
                // keys checked as disabled.
                menu.Return();
                menu.Press(2);
                Assert.False(menu.KeyButton(0).Enabled || menu.KeyButton(1).Enabled);
            }
        }

        [Fact]
        public void VersionPanelEnablesByLicenceAndDictionaryAndReturnsOnAChoice()
        {
            using (var instrument = new Instrument().WithDvbT2Flags())
            {
                SoftKeyMenu menu = ModeSetup(instrument);
                menu.Press(0);
                menu.Press(2);
                menu.Press(0);
                Assert.Equal("Version", menu.CurrentPanel.Title);
                Assert.True(menu.KeyButton(0).Enabled && menu.KeyButton(1).Enabled);
                Assert.True(menu.KeyButton(2).Visible);
                // With these flags V1.3.1 is shown but cannot be chosen here.
                Assert.False(menu.KeyButton(2).Enabled);
                Assert.True(Selected(menu, 0));

                // Choosing a version sets it and returns to the DVB-T2 panel, whose Version key
                // shows the new value.
                menu.Press(1);
                Assert.Equal("V_1_2_1", instrument.Scpi(":RAD:STAN:T2:VERS?"));
                Assert.Equal("DVB-T2", menu.CurrentPanel.Title);
                Assert.Equal("Version\nV_1_2_1", menu.KeyButton(0).Text);

                // The EVM keys offer no way to DVB-T2, so its version panel is shown directly.
                menu.Show(new DVBT2VersionPanelInfo(instrument.App.GetMeasurement("EVM").DataDictionary));
                // With the EVM dictionary, neither version key is enabled.
                Assert.False(menu.KeyButton(0).Enabled || menu.KeyButton(1).Enabled);
            }
        }

        [Fact]
        public void RadioBwPanelEnablesTheOuterBandwidthsOnlyForDvbT2AndReturnsOnAChoice()
        {
            using (var instrument = new Instrument().WithDvbT2Flags())
            {
                SoftKeyMenu menu = ModeSetup(instrument);
                menu.Press(1);
                Assert.Equal("Radio BW", menu.CurrentPanel.Title);
                // Keys 0 and 5 hold the outer bandwidths and stay disabled unless the standard is
                // DVBT2; E8000000 sits on key 4 and E6000000 on key 2.
                Assert.False(menu.KeyButton(0).Enabled || menu.KeyButton(5).Enabled);
                Assert.True(menu.KeyButton(2).Enabled);
                Assert.True(Selected(menu, 4));

                menu.Press(2);
                Assert.Equal("E6000000", instrument.Scpi(":RAD:STAN:BAND?"));
                Assert.Equal("Mode Setup", menu.CurrentPanel.Title);
                Assert.Equal("Radio BW\nE6000000", menu.KeyButton(1).Text);

                // The standard is changed by command, and the panel is reopened so the outer keys
                // are checked afresh.
                instrument.Scpi(":RAD:STAN DVBT2");
                menu.Press(1);
                Assert.True(menu.KeyButton(0).Enabled && menu.KeyButton(5).Enabled);
                menu.Press(0);
                Assert.Equal("E1700000", instrument.Scpi(":RAD:STAN:BAND?"));
            }
        }
    }
}
