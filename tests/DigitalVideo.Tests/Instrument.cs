using System;
using System.Collections;
using Agilent.SA.Application;
using Agilent.SA.DigitalVideo;
using Agilent.SA.Drawing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DigitalVideo.Tests
{
    /// <summary>The program's main form, shown as the program shows it, and closed at the end of a test.</summary>
    internal sealed class Instrument : IDisposable
    {
        public Instrument(ApplicationFormBase form)
        {
            Form = form;
            Form.Show();
        }

        public Instrument() : this(new DigitalVideoMainForm())
        {
        }

        public ApplicationFormBase Form { get; }
        public DigitalVideoApplication App => (DigitalVideoApplication)Form.CurrentApplication;
        public Hashtable PlatformDatabase => (Hashtable)App.DataDictionary["PlatformDatabase"];

        public string Scpi(string line) => Form.ExecuteScpi(line);

        public T Param<T>(string key) where T : class => App.DataDictionary[key] as T;

        /// <summary>Sets the DVB-T2 licence flags in the mode's own platform database, behind the licence check.</summary>
        public Instrument WithDvbT2Flags()
        {
            PlatformDatabase["DVBT2License"] = true;
            PlatformDatabase["DVBT2LiteLicense"] = true;
            return this;
        }

        public void Dispose()
        {
            Form.Close();
            Form.Dispose();
        }
    }

    /// <summary>The application with the DVB-T2 flags written into its own platform database once the licence check has refused.</summary>
    internal class FlaggedApplication : DigitalVideoApplication
    {
        public override void Initialize(IApplicationInfo appInfo, string measName)
        {
            base.Initialize(appInfo, measName);
            var platformDatabase = (Hashtable)DataDictionary["PlatformDatabase"];
            platformDatabase["DVBT2License"] = true;
            platformDatabase["DVBT2LiteLicense"] = true;
        }
    }

    internal class FlaggedForm : ApplicationFormBase
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Start<FlaggedApplication>("DigitalVideo");
        }

        protected override void CreateView()
        {
            _theAppView = new DigitalVideoAppDisplay(InstrumentStyle.X, _theApp);
        }
    }
}
