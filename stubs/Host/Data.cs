// Stand-in for the host framework's data layer: the data dictionary and its parameters.
// It models what the mode reads and writes: values with defaults, the previous value,
// the enabled state, change events and preset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Agilent.SA.Serialize;

namespace Agilent.SA.Serialize
{
    public enum SaveRecallType { None, Setting }

    public interface ISaveRecallable
    {
        event EventHandler Presetted;
    }

    /// <summary>A value with a default, the value before the last change and an enabled state.</summary>
    public abstract class DataParameter : Keysight.SA.Data.IDataParameter
    {
        private object _value;

        public string Key { get; set; }
        public object Value
        {
            get { return _value; }
            set
            {
                if (Equals(_value, value))
                    return;
                PreviousValue = _value;
                _value = value;
                ValueChanged?.Invoke(this, EventArgs.Empty);
                AfterValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        public object DefaultValue { get; set; }
        public object PreviousValue { get; private set; }
        public bool Enabled { get; set; } = true;
        public string DisabledErrorMessage { get; set; }
        public SaveRecallType SaveRecallType { get; set; }

        public event EventHandler ValueChanged;
        public event EventHandler AfterValueChanged;

        internal void Preset()
        {
            Value = DefaultValue;
        }

        /// <summary>The value as SCPI and the settings files write it.</summary>
        internal string Format()
        {
            if (_value is bool)
                return (bool)_value ? "1" : "0";
            if (_value is double)
                return ((double)_value).ToString("R", CultureInfo.InvariantCulture);
            return Convert.ToString(_value, CultureInfo.InvariantCulture);
        }

        /// <summary>Sets the value from text: enum members by name (any case), booleans ON/OFF/1/0, numbers.</summary>
        internal void Parse(string text)
        {
            text = text.Trim().Trim('"', '\'');
            if (_value is Enum)
                Value = Enum.Parse(_value.GetType(), Enum.GetNames(_value.GetType()).FirstOrDefault(n => n.Equals(text, StringComparison.OrdinalIgnoreCase)));
            else if (_value is bool)
            {
                string t = text.ToUpperInvariant();
                if (t != "ON" && t != "OFF" && t != "1" && t != "0")
                    throw new FormatException(text);
                Value = t == "ON" || t == "1";
            }
            else if (_value is double)
                Value = double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
            else
                Value = text;
        }
    }
}

namespace Keysight.SA.Data
{
    public interface IDataParameter
    {
        string Key { get; set; }
        object Value { get; set; }
        object DefaultValue { get; set; }
        object PreviousValue { get; }
        bool Enabled { get; set; }
        string DisabledErrorMessage { get; set; }
        SaveRecallType SaveRecallType { get; set; }
        event EventHandler ValueChanged;
        event EventHandler AfterValueChanged;
    }

    public interface IEnumParameter : IDataParameter
    {
        IFormatProvider FormatProvider { get; set; }
        bool WrapAround { get; set; }
    }

    public interface IBooleanParameter : IDataParameter
    {
        new bool Value { get; set; }
        new bool DefaultValue { get; set; }
    }

    public interface IOnOffParameter : IBooleanParameter { }

    public interface IDoubleParameter : IDataParameter
    {
        new double Value { get; set; }
        new double DefaultValue { get; set; }
    }

    public interface IRelativeAmplitudeParameter : IDoubleParameter { }

    public interface ITimeParameter : IDoubleParameter
    {
        object Accuracy { get; set; }
        bool AllowReentrantCalls { get; set; }
        bool CustomerVisible { get; set; }
        string DisplayName { get; set; }
        object DynamicMax { get; set; }
        object DynamicMin { get; set; }
        object EntryQuantizer { get; set; }
        string FormatString { get; set; }
        double MinValue { get; set; }
        double MaxValue { get; set; }
        bool NanAllowed { get; set; }
    }

    public class EnumParameter<T> : DataParameter, IEnumParameter where T : struct
    {
        public EnumParameter(bool wrapAround, IFormatProvider formatProvider)
        {
            WrapAround = wrapAround;
            FormatProvider = formatProvider;
            DefaultValue = default(T);
            Value = default(T);
        }

        public IFormatProvider FormatProvider { get; set; }
        public bool WrapAround { get; set; }
    }

    public class BooleanParameter : DataParameter, IBooleanParameter
    {
        public BooleanParameter()
        {
            Value = false;
            DefaultValue = false;
        }

        public new bool Value { get { return (bool)base.Value; } set { base.Value = value; } }
        public new bool DefaultValue { get { return (bool)base.DefaultValue; } set { base.DefaultValue = value; } }
    }

    public class OnOffParameter : BooleanParameter, IOnOffParameter { }

    public class DoubleParameter : DataParameter, IDoubleParameter
    {
        public DoubleParameter()
        {
            Value = 0.0;
            DefaultValue = 0.0;
        }

        public new double Value { get { return (double)base.Value; } set { base.Value = value; } }
        public new double DefaultValue { get { return (double)base.DefaultValue; } set { base.DefaultValue = value; } }
    }

    public class RelativeAmplitudeParameter : DoubleParameter, IRelativeAmplitudeParameter { }

    public class TimeParameter : DoubleParameter, ITimeParameter
    {
        public object Accuracy { get; set; }
        public bool AllowReentrantCalls { get; set; }
        public bool CustomerVisible { get; set; }
        public string DisplayName { get; set; }
        public object DynamicMax { get; set; }
        public object DynamicMin { get; set; }
        public object EntryQuantizer { get; set; }
        public string FormatString { get; set; }
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
        public bool NanAllowed { get; set; }
    }

    public static class AccuracyFactory
    {
        public static object Fixed(int digits)
        {
            return digits;
        }
    }

    public interface IDataDictionary
    {
        string Name { get; }
        object this[string key] { get; set; }
        T SafeGet<T>(string key) where T : class;
        void Add(string key, object item);
        void Preset();
    }

    public interface IDataContainer
    {
        IDataDictionary DataDictionary { get; }
    }

    /// <summary>
    /// Named items; a lookup that misses here goes on to the parent dictionary, so a
    /// measurement's dictionary also sees the application's items.
    /// </summary>
    public class DataDictionary : IDataDictionary, ISaveRecallable
    {
        private readonly Dictionary<string, object> _items = new Dictionary<string, object>();
        private readonly IDataDictionary _parent;

        public DataDictionary(string name, IDataDictionary parent)
        {
            Name = name;
            _parent = parent;
        }

        public string Name { get; }

        public event EventHandler Presetted;

        public object this[string key]
        {
            get
            {
                object item;
                return _items.TryGetValue(key, out item) ? item : _parent?[key];
            }
            set { _items[key] = value; }
        }

        public T SafeGet<T>(string key) where T : class
        {
            return this[key] as T;
        }

        public void Add(string key, object item)
        {
            _items[key] = item;
        }

        /// <summary>Sets every parameter to its default, then raises Presetted.</summary>
        public void Preset()
        {
            foreach (object item in new List<object>(_items.Values))
                (item as DataParameter)?.Preset();
            Presetted?.Invoke(this, EventArgs.Empty);
        }
    }
}
