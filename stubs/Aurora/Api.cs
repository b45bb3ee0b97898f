// Stand-in for the Aurora host program's API (namespace Aurora.Api): its logger, event bus,
// settings store and permission levels. The event bus really delivers, through System.Reactive.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Aurora.Api
{
    public enum LogLevel { Verbose, Debug, Info, Warning, Error }

    /// <summary>Writes a line with time, level, logger name and function to the trace listeners.</summary>
    public class Logger
    {
        private static readonly Logger Default = new Logger("Default");
        private readonly string _Name;

        public Logger(string name)
        {
            _Name = name;
        }

        internal void Write(LogLevel level, string message, string func = null)
        {
            Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {_Name}{(func is null ? "" : "." + func)}: {message}");
        }

        public void D(string message, string func = null) => Write(LogLevel.Debug, message, func);
        public void I(string message, string func = null) => Write(LogLevel.Info, message, func);
        public void W(string message, string func = null) => Write(LogLevel.Warning, message, func);
        public void E(string message, string func = null) => Write(LogLevel.Error, message, func);
        public void FuncV(string message, string func = null) => Write(LogLevel.Verbose, message, func);
        public void FuncI(string message, string func = null) => I(message, func);
        public void FuncE(string message, string func = null) => E(message, func);

        public static void D(string message) => Default.D(message, null);
        public static void W(string message) => Default.W(message, null);
        public static void E(string message) => Default.E(message, null);
    }

    public class EventMessage
    {
        public EventMessage(string sender, string eventId, object param)
        {
            Sender = sender;
            EventId = eventId;
            Param = param;
        }

        public string Sender { get; }
        public string EventId { get; }
        public object Param { get; }
    }

    public interface IEventObservable
    {
        IObservable<EventMessage> AsObservable(string eventId);
    }

    public interface IEventPublisher
    {
        void Publish(EventMessage message);
    }

    /// <summary>Hands each published message to the subscribers of its event id.</summary>
    public class EventBus : IEventObservable, IEventPublisher
    {
        private readonly ISubject<EventMessage> _Messages = Subject.Synchronize(new Subject<EventMessage>());

        public IObservable<EventMessage> AsObservable(string eventId) => _Messages.Where(x => x.EventId == eventId);

        public void Publish(EventMessage message) => _Messages.OnNext(message);
    }

    /// <summary>Marks a settings object the host keeps by id.</summary>
    public interface ISettingItem
    {
    }

    public class SettingStore
    {
        private readonly ConcurrentDictionary<string, ISettingItem> _Items = new ConcurrentDictionary<string, ISettingItem>();

        public void Register(string id, ISettingItem item) => _Items[id] = item;

        public ISettingItem Get(string id) => _Items.TryGetValue(id, out var item) ? item : null;
    }

    public enum PermissionLevel
    {
        Administrator = 0,
        Operator = 100,
        Everyone = 65535,
    }
}
