// Stand-in for the Aurora host program's sequence engine (namespace Aurora.Api): a graph of
// action and decision nodes built with SequenceBuilder, run on a worker thread. It really runs.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Aurora.Api
{
    public enum SequenceRunState { Ready, End, Paused, Running, ForceRunning, Paused2, None }

    public class SequenceActionResult
    {
        public SequenceActionResult(int code, object param)
        {
            Code = code;
            Param = param;
        }

        /// <summary>A negative code fails the run.</summary>
        public int Code { get; }
        public object Param { get; }
    }

    public static class SequenceAction
    {
        public static SequenceActionResult Ok() => new SequenceActionResult(0, null);
    }

    /// <summary>What every node of a sequence is handed: the host's settings and its event bus.</summary>
    public class SequenceContext
    {
        internal SequenceContext(SettingStore settings, IEventPublisher eventPublisher)
        {
            Settings = settings;
            EventPublisher = eventPublisher;
        }

        public SettingStore Settings { get; }
        public IEventPublisher EventPublisher { get; }
    }

    /// <summary>
    /// A node of a sequence graph. "a > b" makes the flow a to b; "a &lt; b" the flow b to a.
    /// </summary>
    public class SequenceNode
    {
        internal readonly List<SequenceNode> Next = new List<SequenceNode>();
        internal Func<SequenceContext, string, SequenceActionResult, SequenceActionResult> Action;
        internal Func<SequenceContext, string, ICollection<string>, SequenceActionResult, string> Decision;

        internal SequenceNode(string id)
        {
            Id = id;
        }

        public string Id { get; }

        public static SequenceFlow operator >(SequenceNode from, SequenceNode to) => new SequenceFlow(from) > to;
        public static SequenceFlow operator <(SequenceNode to, SequenceNode from) => new SequenceFlow(to) < from;
    }

    /// <summary>A chain of flows between nodes; each operator adds one at the chain's last node.</summary>
    public class SequenceFlow
    {
        internal readonly List<(SequenceNode From, SequenceNode To)> Edges = new List<(SequenceNode From, SequenceNode To)>();
        private SequenceNode _Last;

        internal SequenceFlow(SequenceNode first)
        {
            _Last = first;
        }

        public static SequenceFlow operator >(SequenceFlow flow, SequenceNode to)
        {
            flow.Edges.Add((flow._Last, to));
            flow._Last = to;
            return flow;
        }

        public static SequenceFlow operator <(SequenceFlow flow, SequenceNode from)
        {
            flow.Edges.Add((from, flow._Last));
            flow._Last = from;
            return flow;
        }
    }

    public class SequenceBuilder
    {
        private readonly Dictionary<string, SequenceNode> _Nodes = new Dictionary<string, SequenceNode>();
        private readonly Logger _Log = new Logger(nameof(SequenceBuilder));
        internal Action<SequenceContext> Stopped;
        internal Action<SequenceContext, string> ForceError;

        /// <summary>
        /// Stop waits up to stopTimeoutMs for the running node; with traceNodes each node entered
        /// is logged at logLevel.
        /// </summary>
        public SequenceBuilder(int stopTimeoutMs, bool traceNodes, LogLevel logLevel)
        {
            StopTimeoutMs = stopTimeoutMs;
            TraceNodes = traceNodes;
            TraceLevel = logLevel;
        }

        internal int StopTimeoutMs { get; }
        internal bool TraceNodes { get; }
        internal LogLevel TraceLevel { get; }

        /// <summary>A run starts at the one node this leads to.</summary>
        public SequenceNode Init { get; } = new SequenceNode("(Init)");
        /// <summary>A run that reaches this ends.</summary>
        public SequenceNode Final { get; } = new SequenceNode("(Final)");

        public SequenceNode this[string id] => _Nodes[id];

        /// <summary>An action gets the result of the node before it and hands its own to the one next.</summary>
        public void AddAction(string id, Func<SequenceContext, string, SequenceActionResult, SequenceActionResult> action)
        {
            _Nodes.Add(id, new SequenceNode(id) { Action = action });
        }

        /// <summary>A decision gets the ids of the nodes it leads to and returns the one to take.</summary>
        public void AddDecision(string id, Func<SequenceContext, string, ICollection<string>, SequenceActionResult, string> decision)
        {
            _Nodes.Add(id, new SequenceNode(id) { Decision = decision });
        }

        /// <summary>Adds the flows of the chain; a flow given twice counts once.</summary>
        public void Flows(SequenceFlow flow)
        {
            foreach (var (from, to) in flow.Edges.Where(x => !x.From.Next.Contains(x.To)))
            {
                from.Next.Add(to);
            }
        }

        public void OnStopped(Action<SequenceContext> handler) => Stopped += handler;

        public void OnForceError(Action<SequenceContext, string> handler) => ForceError += handler;

        internal void Trace(SequenceNode node)
        {
            if (TraceNodes)
            {
                _Log.Write(TraceLevel, $"Enter [{node.Id}]");
            }
        }
    }

    public interface ISequence
    {
        SequenceRunState RunState { get; }
        void Start(object param);
        void Stop();
        void Resume();
    }

    /// <summary>The host's sequences, each registered under an id with its builder.</summary>
    public class SequenceEntry
    {
        private readonly ConcurrentDictionary<string, ISequence> _Sequences = new ConcurrentDictionary<string, ISequence>();
        private readonly SequenceContext _Context;

        internal SequenceEntry(SequenceContext context)
        {
            _Context = context;
        }

        public ISequence this[string id] => _Sequences[id];

        public ISequence Register(string id, SequenceBuilder builder) => _Sequences[id] = new Sequence(id, builder, _Context);
    }

    /// <summary>
    /// One run at a time on a worker thread. A negative result, an unknown branch or an exception
    /// ends it through OnForceError; Stop ends it after the running node and calls OnStopped.
    /// </summary>
    internal class Sequence : ISequence
    {
        private readonly Logger _Log;
        private readonly SequenceBuilder _Builder;
        private readonly SequenceContext _Context;
        private readonly object _Lock = new object();
        private Thread _Worker;
        private volatile bool _StopRequested;
        private volatile SequenceRunState _RunState = SequenceRunState.Ready;

        public Sequence(string id, SequenceBuilder builder, SequenceContext context)
        {
            _Log = new Logger("Sequence." + id);
            _Builder = builder;
            _Context = context;
        }

        public SequenceRunState RunState => _RunState;

        public void Start(object param)
        {
            lock (_Lock)
            {
                if (_RunState == SequenceRunState.Running)
                {
                    _Log.W("Already running: the start is ignored");
                    return;
                }
                _RunState = SequenceRunState.Running;
                _StopRequested = false;
                _Worker = new Thread(() => Run(param)) { IsBackground = true };
                _Worker.Start();
            }
        }

        public void Stop()
        {
            _StopRequested = true;
            var worker = _Worker;
            if (worker != null && worker != Thread.CurrentThread)
            {
                worker.Join(_Builder.StopTimeoutMs);
            }
        }

        /// <summary>Nothing pauses a run of this engine, so there is no run to continue.</summary>
        public void Resume()
        {
        }

        private void Run(object param)
        {
            string error = null;
            try
            {
                var node = _Builder.Init.Next.Single();
                var result = new SequenceActionResult(0, param);
                while (!_StopRequested && node != _Builder.Final)
                {
                    _Builder.Trace(node);
                    if (node.Decision != null)
                    {
                        var chosen = node.Decision(_Context, node.Id, node.Next.Select(x => x.Id).ToList(), result);
                        node = node.Next.FirstOrDefault(x => x.Id == chosen)
                            ?? throw new InvalidOperationException($"[{node.Id}] chose [{chosen}], which it does not lead to");
                        continue;
                    }
                    result = node.Action(_Context, node.Id, result);
                    if (result.Code < 0)
                    {
                        error = result.Param?.ToString() ?? $"[{node.Id}] failed with {result.Code}";
                        break;
                    }
                    node = node.Next.Single();
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }

            if (error != null)
            {
                _Log.E(error);
                _Builder.ForceError?.Invoke(_Context, error);
            }
            else if (_StopRequested)
            {
                _Builder.Stopped?.Invoke(_Context);
            }
            _RunState = SequenceRunState.End;
        }
    }
}
