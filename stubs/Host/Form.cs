// Stand-in for the host program: its start-up, the main form (the instrument's screen: the
// application's view, the soft-key column, the Mode Setup and Return hard keys and a status
// line) and the remote interface, which reads SCPI lines from standard input.
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Agilent.SA.AppCommon;
using Agilent.SA.Application;
using Agilent.SA.Display;
using Agilent.SA.Drawing;
using Agilent.SA.InstInterfaces;
using Keysight.Ccl.Api.UI.Scpi;

namespace Agilent.SA.Drawing
{
    public enum InstrumentStyle { X }
}

namespace Agilent.SA.Display
{
    /// <summary>The application's view: the stand-in shows the mode and its current measurement.</summary>
    public class ApplicationDisplay : UserControl
    {
        private readonly ApplicationBase _app;

        public ApplicationDisplay(InstrumentStyle style, ApplicationBase app)
        {
            _app = app;
            BackColor = Color.Black;
            _app.MeasurementSwappedEvent += (s, e) => Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawString(_app.ApplicationName + "\nMeasurement: " + _app.CurrentMeasurement?.Name, Font, Brushes.Yellow, 12, 12);
        }
    }
}

namespace Agilent.SA.ApplicationFramework
{
    public abstract class ApplicationMainBase
    {
        /// <summary>Runs the main form; SCPI lines read from standard input go to it until the input ends.</summary>
        protected static void DoMain<TMain, TForm>(string[] args)
            where TMain : ApplicationMainBase
            where TForm : ApplicationFormBase, new()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            using (TForm form = new TForm())
            {
                form.Shown += (s, e) => form.ReadScpiFromConsole();
                System.Windows.Forms.Application.Run(form);
            }
        }
    }
}

namespace Agilent.SA.Application
{
    public abstract class ApplicationFormBase : Form
    {
        protected ApplicationBase _theApp;
        protected ApplicationDisplay _theAppView;
        private readonly Panel _viewArea = new Panel { Dock = DockStyle.Fill };
        private readonly Label _statusLine = new Label { Dock = DockStyle.Bottom, Height = 24 };
        private SoftPanelActivationInfo _modeSetup;
        private ScpiSession _scpi;
        private bool _stopped;

        protected ApplicationFormBase()
        {
            ClientSize = new Size(900, 560);
            var hardKeys = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36 };
            hardKeys.Controls.Add(HardKey("Mode Setup", ShowModeSetup));
            hardKeys.Controls.Add(HardKey("Return", () => SoftKeys.Return()));
            SoftKeys = new SoftKeyMenu { Dock = DockStyle.Right, Width = 170 };
            Controls.Add(_viewArea);
            Controls.Add(SoftKeys);
            Controls.Add(hardKeys);
            Controls.Add(_statusLine);
        }

        public ApplicationBase CurrentApplication => _theApp;
        public SoftKeyMenu SoftKeys { get; }

        private static Button HardKey(string text, Action press)
        {
            var button = new Button { Text = text, Width = 110 };
            button.Click += (s, e) => press();
            return button;
        }

        /// <summary>Creates the application and runs the host's start sequence, then shows its view.</summary>
        protected void Start<T>(string name) where T : ApplicationBase, new()
        {
            var messages = new MessageService(text => _statusLine.Text = text);
            InstrumentServiceProvider.Register<IMessageService>(messages);
            _theApp = new T();
            InstrumentServiceProvider.Register<IStateManager>(new StateManager(_theApp));
            _theApp.Initialize(new ApplicationInfo(name), null);
            _theApp.Start(new ScpiTree());
            _scpi = new ScpiSession(_theApp, messages);
            CreateView();
            _theAppView.Dock = DockStyle.Fill;
            _viewArea.Controls.Add(_theAppView);
        }

        protected abstract void CreateView();

        /// <summary>Runs one SCPI line; returns the reply of a query, else null.</summary>
        public string ExecuteScpi(string line)
        {
            string reply = _scpi.Execute(line);
            SoftKeys.RefreshKeys();
            return reply;
        }

        /// <summary>The Mode Setup hard key: the application assembly's setup panel, for the current measurement's data.</summary>
        public void ShowModeSetup()
        {
            for (Type app = _theApp.GetType(); _modeSetup == null; app = app.BaseType)
            {
                Type panel = app.Assembly.GetTypes().FirstOrDefault(t => t.IsSubclassOf(typeof(ModeSetupPanelBaseInfo)));
                if (panel != null)
                    _modeSetup = new SoftPanelActivationInfo(panel);
            }
            SoftKeys.ShowTop(_modeSetup.GetPanel(_theApp.CurrentMeasurement.DataDictionary));
        }

        internal void ReadScpiFromConsole()
        {
            var reader = new Thread(() =>
            {
                try
                {
                    string line;
                    while ((line = Console.In.ReadLine()) != null)
                    {
                        string command = line;
                        string reply = (string)Invoke(new Func<string>(() => ExecuteScpi(command)));
                        if (reply != null)
                            Console.Out.WriteLine(reply);
                        Console.Out.Flush();
                    }
                    BeginInvoke(new Action(Close));
                }
                catch (InvalidOperationException)
                {
                    // The window was closed while a line was being read.
                }
            });
            reader.IsBackground = true;
            reader.Start();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (_theApp != null && !_stopped)
            {
                _stopped = true;
                _theApp.Stop();
                _theApp.ReleaseResources();
                _theApp.Dispose();
            }
            base.OnFormClosed(e);
        }
    }
}
