// Stand-in for StrangeIoC (not served by any registry): commands bound to signals (strange.extensions.command.*).
// On a dispatch of a bound signal each command is created, injected (the signal's arguments bound by their types
// for the time of the injection) and executed; InSequence waits for a retained command's Release and stops on Fail.
using System;
using System.Collections.Generic;
using strange.extensions.command.api;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.signal.api;

namespace strange.extensions.command.api
{
    public interface ICommand
    {
        void Execute();
        void Retain();
        void Release();
        void Fail();
        void Cancel();
        bool retain { get; }
        bool cancelled { get; }
    }

    public interface ICommandBinding
    {
        ICommandBinding To<T>();
        ICommandBinding To(Type commandType);
        ICommandBinding InSequence();
        ICommandBinding InParallel();
        ICommandBinding Once();
        /// <summary>Accepted; commands are created anew for each dispatch.</summary>
        ICommandBinding Pooled();
        bool isSequence { get; }
        bool isOneOff { get; }
        Type[] commands { get; }
    }

    /// <summary>Binds signal types to commands.</summary>
    public interface ICommandBinder
    {
        ICommandBinding Bind<TSignal>();
        ICommandBinding Bind(Type signalType);
        ICommandBinding GetBinding<TSignal>();
        ICommandBinding GetBinding(Type signalType);
        void Unbind<TSignal>();
        void Unbind(Type signalType);
    }
}

namespace strange.extensions.command.impl
{
    public class Command : ICommand
    {
        internal CommandRun run;
        internal bool failed;

        /// <summary>Set by the command binder before the command is injected.</summary>
        public IInjectionBinder injectionBinder { get; set; }
        public ICommandBinder commandBinder { get; set; }

        public bool retain { get; private set; }
        public bool cancelled { get; private set; }

        public virtual void Execute() { }

        /// <summary>Keeps the command (and, in a sequence, the sequence) waiting until Release() or Fail().</summary>
        public virtual void Retain() => retain = true;

        public virtual void Release()
        {
            retain = false;
            run?.Released(this);
        }

        /// <summary>Stops the sequence: the following commands don't run.</summary>
        public virtual void Fail()
        {
            failed = true;
            retain = false;
            run?.Stopped(this);
        }

        public virtual void Cancel()
        {
            cancelled = true;
            retain = false;
            run?.Stopped(this);
        }
    }

    public class CommandBinding : ICommandBinding
    {
        private readonly List<Type> _commands = new List<Type>();
        internal readonly Type signalType;
        internal IBaseSignal signal;
        internal Action<IBaseSignal, object[]> listener;

        internal CommandBinding(Type signalType) { this.signalType = signalType; }

        public bool isSequence { get; private set; }
        public bool isOneOff { get; private set; }
        public bool isPooled { get; private set; }
        public Type[] commands => _commands.ToArray();

        public ICommandBinding To<T>() => To(typeof(T));
        public ICommandBinding To(Type commandType)
        {
            if (commandType == null) throw new ArgumentNullException(nameof(commandType));
            if (!typeof(Command).IsAssignableFrom(commandType))
                throw new InjectionException(commandType.FullName + " is bound as a command to " + signalType.FullName + " but is not a Command.");
            _commands.Add(commandType);
            return this;
        }

        public ICommandBinding InSequence() { isSequence = true; return this; }
        public ICommandBinding InParallel() { isSequence = false; return this; }
        public ICommandBinding Once() { isOneOff = true; return this; }
        public ICommandBinding Pooled() { isPooled = true; return this; }
    }

    /// <summary>One dispatch of a bound signal: runs the commands of the binding.</summary>
    internal sealed class CommandRun
    {
        private readonly SignalCommandBinder _binder;
        private readonly Type[] _commands;
        private readonly bool _sequence;
        private readonly IBaseSignal _signal;
        private readonly object[] _args;
        private int _index;
        private Command _waitingFor;

        public CommandRun(SignalCommandBinder binder, CommandBinding binding, IBaseSignal signal, object[] args)
        {
            _binder = binder;
            _commands = binding.commands;
            _sequence = binding.isSequence;
            _signal = signal;
            _args = args ?? Array.Empty<object>();
        }

        public void Next()
        {
            while (_index < _commands.Length)
            {
                var command = _binder.CreateCommand(_commands[_index++], _signal, _args);
                command.run = this;
                command.Execute();
                if (command.failed || command.cancelled)
                {
                    if (_sequence) { _index = _commands.Length; return; }
                    continue;
                }
                if (command.retain)
                {
                    _binder.retained.Add(command);
                    if (_sequence) { _waitingFor = command; return; }
                }
            }
        }

        public void Released(Command command)
        {
            _binder.retained.Remove(command);
            if (_waitingFor != command) return;
            _waitingFor = null;
            Next();
        }

        public void Stopped(Command command)
        {
            _binder.retained.Remove(command);
            if (_waitingFor != command) return;
            _waitingFor = null;
            if (_sequence) _index = _commands.Length;
            else Next();
        }
    }

    public class SignalCommandBinder : ICommandBinder
    {
        private readonly InjectionBinder _injectionBinder;
        private readonly Dictionary<Type, CommandBinding> _bindings = new Dictionary<Type, CommandBinding>();
        /// <summary>Commands that called Retain() and weren't released yet (kept alive here).</summary>
        internal readonly HashSet<Command> retained = new HashSet<Command>();

        public SignalCommandBinder(IInjectionBinder injectionBinder)
        {
            // This stub takes its injection binder through the constructor and throws for any
            // IInjectionBinder that is not the stub's own InjectionBinder, whereas StrangeIoC's
            // command binder is built without arguments and gets its injection binder by
            // injection.
            _injectionBinder = injectionBinder as InjectionBinder
                               ?? throw new ArgumentException("SignalCommandBinder needs the stand-in's InjectionBinder.");
        }

        /// <summary>Binds the signal (a singleton in the injection binder, bound here if it isn't yet)
        /// to commands; binding the same signal again adds to the same binding.</summary>
        public ICommandBinding Bind<TSignal>() => Bind(typeof(TSignal));

        public ICommandBinding Bind(Type signalType)
        {
            if (_bindings.TryGetValue(signalType, out var existing)) return existing;
            if (!typeof(IBaseSignal).IsAssignableFrom(signalType))
                throw new InjectionException(signalType.FullName + " is bound in the command binder but is not a signal.");
            if (_injectionBinder.GetBinding(signalType) == null) _injectionBinder.Bind(signalType).ToSingleton();
            var signal = (IBaseSignal)_injectionBinder.GetInstance(signalType);
            var binding = new CommandBinding(signalType) { signal = signal };
            binding.listener = (s, args) => ReactTo(binding, s, args);
            signal.AddListener(binding.listener);
            _bindings[signalType] = binding;
            return binding;
        }

        public ICommandBinding GetBinding<TSignal>() => GetBinding(typeof(TSignal));
        public ICommandBinding GetBinding(Type signalType) => _bindings.TryGetValue(signalType, out var b) ? b : null;

        public void Unbind<TSignal>() => Unbind(typeof(TSignal));
        public void Unbind(Type signalType)
        {
            if (!_bindings.TryGetValue(signalType, out var binding)) return;
            binding.signal.RemoveListener(binding.listener);
            _bindings.Remove(signalType);
        }

        private void ReactTo(CommandBinding binding, IBaseSignal signal, object[] args)
        {
            if (binding.isOneOff) Unbind(binding.signalType);
            new CommandRun(this, binding, signal, args).Next();
        }

        internal Command CreateCommand(Type type, IBaseSignal signal, object[] args)
        {
            var restore = new List<Action>();
            var types = signal.GetTypes();
            var bound = new HashSet<Type>();
            try
            {
                for (var i = 0; i < types.Count && i < args.Length; i++)
                    if (bound.Add(types[i])) restore.Add(_injectionBinder.BindTemporarily(types[i], args[i]));
                var command = (Command)_injectionBinder.Construct(type);
                command.injectionBinder = _injectionBinder;
                command.commandBinder = this;
                _injectionBinder.injector.Inject(command);
                return command;
            }
            finally
            {
                for (var i = restore.Count - 1; i >= 0; i--) restore[i]();
            }
        }
    }
}
