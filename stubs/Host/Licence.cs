// Stand-in for the host's licence server. It always refuses: every licence it reports is
// inactive and carries no licensed features, and its change events carry the same.
using System;
using System.Collections.Generic;
using LogicalLicenseInterfaces;

namespace LogicalLicenseInterfaces
{
    public interface ILogicalLicenseInfo
    {
        bool State { get; }
        object Property { get; }
    }

    public interface ILicenseState<T>
    {
        bool IsLicensed(T feature);
    }

    public interface ILogicalLicenseHandler
    {
        ILogicalLicenseInfo GetLicenseInfo(string name);
        void Subscribe(string name, EventHandler handler);
        void UnSubscribe(string name, EventHandler handler);
    }

    public class LogicalLicenseChangedEventArgs : EventArgs
    {
        public LogicalLicenseChangedEventArgs(ILogicalLicenseInfo info)
        {
            Info = info;
        }

        public ILogicalLicenseInfo Info { get; }
    }
}

namespace Agilent.SA.LicenseHandlerInterfaces
{
    public static class LicenseHandlerHelper
    {
        private static readonly StandInLicenseHandler Handler = new StandInLicenseHandler();

        public static ILogicalLicenseHandler GetLicenseHandler()
        {
            return Handler;
        }
    }

    internal class InactiveLicenseInfo : ILogicalLicenseInfo
    {
        public bool State => false;
        public object Property => null;
    }

    public class StandInLicenseHandler : ILogicalLicenseHandler
    {
        private readonly Dictionary<string, EventHandler> _subscribers = new Dictionary<string, EventHandler>();

        public ILogicalLicenseInfo GetLicenseInfo(string name)
        {
            return new InactiveLicenseInfo();
        }

        public void Subscribe(string name, EventHandler handler)
        {
            EventHandler current;
            _subscribers.TryGetValue(name, out current);
            _subscribers[name] = current + handler;
        }

        public void UnSubscribe(string name, EventHandler handler)
        {
            EventHandler current;
            if (_subscribers.TryGetValue(name, out current))
                _subscribers[name] = current - handler;
        }

        /// <summary>Tells the subscribers of a licence that its state changed; it is always inactive.</summary>
        public void RaiseStateChanged(string name)
        {
            EventHandler handler;
            if (_subscribers.TryGetValue(name, out handler))
                handler?.Invoke(this, new LogicalLicenseChangedEventArgs(GetLicenseInfo(name)));
        }
    }
}
