// Stand-in for the host's soft-key menu: panels of keys, the key kinds the mode uses, and
// the menu that shows the current panel as a column of buttons and carries out presses.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Keysight.SA.Data;

namespace Agilent.SA.AppCommon
{
    public enum DisplayOption { Normal }

    public enum SoftKeyStates { Normal, Selected }

    public enum OneOfNBranchStyle { Regular, Small }

    public enum ImmediateActionStyle { Regular, FixedLabel, SmallTextSoftKey }

    public enum BranchStyle { Branch }

    public enum RotaryStyle { Small }

    public static class AppHelpProvider
    {
        /// <summary>Help mode; the stand-in has none, so it is off.</summary>
        public static bool State { get; set; }
    }

    public interface ISoftKeyInfo
    {
        string Name { get; set; }
        string LabelText1 { get; set; }
        string LabelText2 { get; set; }
        string Readback1 { get; set; }
        string Readback2 { get; set; }
        string SupplementalText { get; set; }
        int Position { get; set; }
        int HelpContext { get; set; }
        bool Enabled { get; set; }
        bool UserEnabled { get; set; }
        bool Visible { get; set; }
        SoftKeyStates KeyState { get; set; }
        object ButtonData { get; set; }
        EventHandler Click { get; set; }
        SoftPanelActivationInfo BranchContext { get; set; }
        IEnumParameter SelectedDataParameter { get; set; }
        IEnumParameter SelectedEnumParameter { get; set; }
    }

    public interface IOneOfNSelectionInfo : ISoftKeyInfo { }

    public interface IOneOfNSelectionSoftKeyInfo : IOneOfNSelectionInfo
    {
        ImmediateActionStyle ButtonStyle { get; set; }
    }

    public interface IOneOfNSelectionBranchSoftKeyInfo : IOneOfNSelectionInfo
    {
        BranchStyle ButtonStyle { get; set; }
    }

    public interface IOneOfNBranchSoftKeyInfo : ISoftKeyInfo
    {
        OneOfNBranchStyle ButtonStyle { get; set; }
    }

    public interface IRotarySoftKeyInfo : ISoftKeyInfo
    {
        RotaryStyle ButtonStyle { get; set; }
    }

    public interface IImmediateSoftKeyInfo : ISoftKeyInfo
    {
        ImmediateActionStyle ButtonStyle { get; set; }
    }

    internal class SoftKeyInfo : IOneOfNSelectionSoftKeyInfo, IOneOfNSelectionBranchSoftKeyInfo, IOneOfNBranchSoftKeyInfo, IRotarySoftKeyInfo, IImmediateSoftKeyInfo
    {
        internal readonly Type Kind;
        private object _style;

        internal SoftKeyInfo(Type kind)
        {
            Kind = kind;
        }

        public string Name { get; set; }
        public string LabelText1 { get; set; }
        public string LabelText2 { get; set; }
        public string Readback1 { get; set; }
        public string Readback2 { get; set; }
        public string SupplementalText { get; set; }
        public int Position { get; set; }
        public int HelpContext { get; set; }
        public bool Enabled { get; set; } = true;
        public bool UserEnabled { get { return Enabled; } set { Enabled = value; } }
        public bool Visible { get; set; } = true;
        public SoftKeyStates KeyState { get; set; }
        public object ButtonData { get; set; }
        public EventHandler Click { get; set; }
        public SoftPanelActivationInfo BranchContext { get; set; }
        public IEnumParameter SelectedDataParameter { get; set; }
        public IEnumParameter SelectedEnumParameter { get; set; }

        ImmediateActionStyle IOneOfNSelectionSoftKeyInfo.ButtonStyle { get { return (ImmediateActionStyle)_style; } set { _style = value; } }
        BranchStyle IOneOfNSelectionBranchSoftKeyInfo.ButtonStyle { get { return (BranchStyle)_style; } set { _style = value; } }
        OneOfNBranchStyle IOneOfNBranchSoftKeyInfo.ButtonStyle { get { return (OneOfNBranchStyle)_style; } set { _style = value; } }
        RotaryStyle IRotarySoftKeyInfo.ButtonStyle { get { return (RotaryStyle)_style; } set { _style = value; } }
        ImmediateActionStyle IImmediateSoftKeyInfo.ButtonStyle { get { return (ImmediateActionStyle)_style; } set { _style = value; } }
    }

    public static class SoftKeyInfoFactory
    {
        /// <summary>A new key of the kind that T names.</summary>
        public static T CreateInstance<T>(T previous) where T : class, ISoftKeyInfo
        {
            return (T)(ISoftKeyInfo)new SoftKeyInfo(typeof(T));
        }
    }

    /// <summary>The panel a branch key opens: one per data dictionary, made on first use.</summary>
    public class SoftPanelActivationInfo
    {
        private readonly Type _panelType;
        private readonly Dictionary<IDataDictionary, SoftPanelInfo> _panels = new Dictionary<IDataDictionary, SoftPanelInfo>();

        public SoftPanelActivationInfo(Type panelType)
        {
            _panelType = panelType;
        }

        internal SoftPanelInfo GetPanel(IDataDictionary data)
        {
            SoftPanelInfo panel;
            if (!_panels.TryGetValue(data, out panel))
                _panels[data] = panel = (SoftPanelInfo)Activator.CreateInstance(_panelType, data);
            return panel;
        }
    }

    /// <summary>Selection keys bound to one enum parameter: a press writes the key's ButtonData to it.</summary>
    public class OneOfNInfoList
    {
        internal readonly IOneOfNSelectionInfo[] Keys;

        public OneOfNInfoList(IOneOfNSelectionInfo[] keys)
        {
            Keys = keys;
        }

        public IEnumParameter BindParameter { get; set; }
    }

    public class OneOfNInfoListCollection : List<OneOfNInfoList> { }

    public abstract class SoftPanelInfo
    {
        protected IDataDictionary _dataDictionary;
        private readonly List<SoftKeyInfo> _keys = new List<SoftKeyInfo>();
        private readonly List<Action> _eventInfos = new List<Action>();
        private bool _eventsConnected;

        protected SoftPanelInfo(IDataDictionary data)
        {
            _dataDictionary = data;
        }

        public int HelpContext { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
        public EventHandler ActiveContext { get; set; }
        public OneOfNInfoListCollection OneOfNInfoListCollection { get; } = new OneOfNInfoListCollection();

        internal IDataDictionary Data => _dataDictionary;
        internal IEnumerable<SoftKeyInfo> Keys => _keys;
        internal SoftKeyMenu Menu { get; set; }

        public void Add(ISoftKeyInfo key)
        {
            _keys.Add((SoftKeyInfo)key);
        }

        /// <summary>Subscribes the handler to the source's event when the panel is first shown; fireNow runs it then too.</summary>
        protected void AddEventInfo(object source, EventHandler handler, string eventName, bool fireNow)
        {
            _eventInfos.Add(() =>
            {
                if (source == null)
                    return;
                source.GetType().GetEvent(eventName).AddEventHandler(source, handler);
                if (fireNow)
                    handler(source, EventArgs.Empty);
            });
        }

        protected virtual void ConnectEvents()
        {
            _eventInfos.ForEach(connect => connect());
        }

        /// <summary>Goes back to the panel shown before this one.</summary>
        protected void Previous()
        {
            Menu?.Return();
        }

        internal void Activate()
        {
            if (!_eventsConnected)
            {
                _eventsConnected = true;
                ConnectEvents();
            }
            ActiveContext?.Invoke(this, EventArgs.Empty);
        }

        internal OneOfNInfoList ListOf(SoftKeyInfo key)
        {
            return OneOfNInfoListCollection.FirstOrDefault(list => list.Keys.Contains(key));
        }
    }

    /// <summary>The mode's setup panel; the host owns its Restore Mode Defaults key.</summary>
    public abstract class ModeSetupPanelBaseInfo : SoftPanelInfo
    {
        protected ModeSetupPanelBaseInfo(IDataDictionary data) : base(data)
        {
            InitializeComponent();
        }

        protected IImmediateSoftKeyInfo RestoreModeDefaultsButton { get; private set; }

        protected virtual void InitializeComponent()
        {
            RestoreModeDefaultsButton = SoftKeyInfoFactory.CreateInstance<IImmediateSoftKeyInfo>(null);
            RestoreModeDefaultsButton.LabelText1 = "Restore Mode";
            RestoreModeDefaultsButton.LabelText2 = "Defaults";
            RestoreModeDefaultsButton.Position = 5;
            Add(RestoreModeDefaultsButton);
        }
    }

    /// <summary>A column of soft keys showing the current panel, with a history for Return.</summary>
    public class SoftKeyMenu : Panel
    {
        public static readonly Color SelectedColor = Color.LightSkyBlue;
        private const int KeyCount = 6;

        private readonly Label _title = new Label { Dock = DockStyle.Top, Height = 28, TextAlign = ContentAlignment.MiddleCenter };
        private readonly Button[] _buttons = new Button[KeyCount];
        private readonly Stack<SoftPanelInfo> _history = new Stack<SoftPanelInfo>();

        public SoftKeyMenu()
        {
            for (int i = KeyCount - 1; i >= 0; i--)
            {
                int position = i;
                _buttons[i] = new Button { Dock = DockStyle.Top, Height = 64, Visible = false };
                _buttons[i].Click += (s, e) => Press(position);
                Controls.Add(_buttons[i]);
            }
            Controls.Add(_title);
        }

        public SoftPanelInfo CurrentPanel { get; private set; }

        public Button KeyButton(int position)
        {
            return _buttons[position];
        }

        /// <summary>Shows a panel, keeping the current one for Return.</summary>
        public void Show(SoftPanelInfo panel)
        {
            if (CurrentPanel != null)
                _history.Push(CurrentPanel);
            Activate(panel);
        }

        /// <summary>Shows a panel from a hard key, forgetting the history.</summary>
        public void ShowTop(SoftPanelInfo panel)
        {
            _history.Clear();
            Activate(panel);
        }

        public void Return()
        {
            Activate(_history.Count > 0 ? _history.Pop() : null);
        }

        private void Activate(SoftPanelInfo panel)
        {
            CurrentPanel = panel;
            if (panel != null)
            {
                panel.Menu = this;
                panel.Activate();
            }
            RefreshKeys();
        }

        /// <summary>Carries out a press of the key at a position, as its kind asks.</summary>
        public void Press(int position)
        {
            SoftKeyInfo key = CurrentPanel?.Keys.FirstOrDefault(k => k.Position == position);
            if (key == null || !key.Enabled || !key.Visible)
                return;
            SoftPanelInfo panel = CurrentPanel;
            if (key.Kind == typeof(IRotarySoftKeyInfo))
            {
                Array values = Enum.GetValues(key.SelectedEnumParameter.Value.GetType());
                key.SelectedEnumParameter.Value = values.GetValue((Array.IndexOf(values, key.SelectedEnumParameter.Value) + 1) % values.Length);
            }
            OneOfNInfoList list = panel.ListOf(key);
            if (list != null)
                list.BindParameter.Value = key.ButtonData;
            key.Click?.Invoke(key, EventArgs.Empty);
            if (key.BranchContext != null)
                Show(key.BranchContext.GetPanel(panel.Data));
            RefreshKeys();
        }

        public void RefreshKeys()
        {
            _title.Text = CurrentPanel?.Title;
            for (int i = 0; i < KeyCount; i++)
            {
                SoftKeyInfo key = CurrentPanel?.Keys.FirstOrDefault(k => k.Position == i);
                Button button = _buttons[i];
                button.Visible = key != null && key.Visible;
                if (key == null)
                    continue;
                OneOfNInfoList list = CurrentPanel.ListOf(key);
                bool selected = key.KeyState == SoftKeyStates.Selected || (list != null && Equals(list.BindParameter.Value, key.ButtonData));
                string readback = key.Readback1 ?? key.SelectedDataParameter?.Value?.ToString();
                button.Text = string.Join("\n", new[] { key.LabelText1, key.LabelText2, readback, key.Readback2, key.SupplementalText }
                    .Where(t => !string.IsNullOrEmpty(t)));
                button.Enabled = key.Enabled;
                button.BackColor = selected ? SelectedColor : SystemColors.Control;
            }
        }
    }
}
