// Stand-in for the host framework's SCPI layer: the command tree, the registrations that
// parameters and actions make, and header matching (long or short form, any case,
// [optional] parts left out, '?' for a query).
using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Serialize;
using Keysight.Ccl.Api;
using Keysight.Ccl.Api.UI;
using Keysight.Ccl.Api.UI.Scpi;
using Keysight.Ccl.Api.UI.UIAdapters;
using Keysight.SA.Data;

namespace Keysight.Ccl.Api
{
    public class StringDataElement
    {
        public StringDataElement(string value)
        {
            Value = value;
        }

        public string Value { get; set; }
    }
}

namespace Keysight.Ccl.Api.UI
{
    /// <summary>An action without a value; running it raises Executed.</summary>
    public class ImmediateAction
    {
        public event EventHandler Executed;

        public void Execute()
        {
            Executed?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Keysight.Ccl.Api.UI.UIAdapters
{
    /// <summary>Calls a method with the current values of its data elements.</summary>
    public class CommandUIAction
    {
        private readonly Delegate _method;
        private readonly StringDataElement[] _arguments;

        public CommandUIAction(Delegate method, object context, params StringDataElement[] arguments)
        {
            _method = method;
            _arguments = arguments;
        }

        internal void Invoke()
        {
            try
            {
                _method.DynamicInvoke(_arguments.Select(a => (object)a.Value).ToArray());
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }
    }
}

namespace Keysight.Ccl.Api.UI.Scpi
{
    public class ScpiException : Exception
    {
        public ScpiException(ScpiStatusNumber code, string message) : base(message ?? string.Empty)
        {
            Code = code;
        }

        public ScpiStatusNumber Code { get; }
    }

    public abstract class ScpiParameter
    {
        public bool IsOptional { get; set; }

        internal abstract void Parse(string text);
    }

    public class StringParameter : ScpiParameter
    {
        private readonly StringDataElement _element;

        public StringParameter(StringDataElement element)
        {
            _element = element;
        }

        internal override void Parse(string text)
        {
            _element.Value = text.Trim().Trim('"', '\'');
        }
    }

    public class ScpiCommand
    {
        private readonly ScpiParameter[] _parameters;
        private readonly CommandUIAction _action;

        public ScpiCommand(ScpiParameter[] parameters, CommandUIAction action)
        {
            _parameters = parameters;
            _action = action;
        }

        internal void Execute(string arguments)
        {
            // Arguments are split at every comma, even inside quotes, so a string parameter of
            // "a,b" arrives as two values. An SCPI parser keeps a quoted string whole.
            string[] values = arguments.Length == 0 ? new string[0] : arguments.Split(',');
            for (int i = 0; i < _parameters.Length; i++)
            {
                if (i < values.Length)
                    _parameters[i].Parse(values[i]);
                else if (!_parameters[i].IsOptional)
                    throw new ScpiException(ScpiStatusNumber.MissingParameter, null);
            }
            _action.Invoke();
        }
    }

    public class ScpiQuery
    {
        internal readonly Func<string> Reply;

        public ScpiQuery(Func<string> reply)
        {
            Reply = reply;
        }
    }

    public class ScpiNode
    {
        private readonly List<ScpiNode> _children = new List<ScpiNode>();

        public ScpiNode(string name, ScpiCommand command, ScpiQuery query)
        {
            Name = name;
            Command = command;
            Query = query;
        }

        public string Name { get; }
        internal ScpiCommand Command { get; }
        internal ScpiQuery Query { get; }

        public ScpiNode AddChild(ScpiNode child)
        {
            _children.Add(child);
            return child;
        }

        /// <summary>The node at a path of mnemonics below this one, or null.</summary>
        public ScpiNode FindNode(string path)
        {
            return Find(path.Trim(':').Split(':'), 0);
        }

        internal ScpiNode Find(string[] tokens, int index)
        {
            if (index == tokens.Length)
                return this;
            return _children.Where(c => ScpiHeader.IsMnemonic(c.Name, tokens[index]))
                .Select(c => c.Find(tokens, index + 1)).FirstOrDefault(n => n != null);
        }
    }

    public class ScpiTree : ScpiNode
    {
        public ScpiTree() : base(string.Empty, null, null)
        {
        }

        /// <summary>Headers registered on the tree by pattern rather than as nodes.</summary>
        internal readonly Agilent.SA.Application.ScpiExtender Registrations = new Agilent.SA.Application.ScpiExtender();
    }

    internal static class ScpiHeader
    {
        /// <summary>A token matches a mnemonic's long form or its short form (the leading capitals and digits).</summary>
        internal static bool IsMnemonic(string name, string token)
        {
            string shortForm = new string(name.TakeWhile(c => !char.IsLower(c)).ToArray());
            return token.Equals(name, StringComparison.OrdinalIgnoreCase)
                || token.Equals(shortForm, StringComparison.OrdinalIgnoreCase);
        }

        internal static bool Matches(string pattern, string[] tokens)
        {
            var parts = new List<KeyValuePair<string, bool>>();
            foreach (string piece in pattern.TrimEnd('?').Split('['))
            {
                int close = piece.IndexOf(']');
                foreach (string name in piece.Substring(0, close + 1).Trim(']').Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries))
                    parts.Add(new KeyValuePair<string, bool>(name, true));
                foreach (string name in piece.Substring(close + 1).Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries))
                    parts.Add(new KeyValuePair<string, bool>(name, false));
            }
            return Matches(parts, 0, tokens, 0);
        }

        private static bool Matches(List<KeyValuePair<string, bool>> parts, int part, string[] tokens, int token)
        {
            if (part == parts.Count)
                return token == tokens.Length;
            if (token < tokens.Length && IsMnemonic(parts[part].Key, tokens[token]) && Matches(parts, part + 1, tokens, token + 1))
                return true;
            return parts[part].Value && Matches(parts, part + 1, tokens, token);
        }
    }
}

namespace Agilent.SA.Application
{
    internal class ScpiEntry
    {
        internal string Pattern;
        internal Action<string> Command;
        internal Func<string> Query;
    }

    /// <summary>Registers parameters and actions under SCPI headers.</summary>
    public class ScpiExtender
    {
        internal readonly List<ScpiEntry> Entries = new List<ScpiEntry>();

        public void SetScpiCommand(IDataParameter parameter, string header)
        {
            Entries.Add(new ScpiEntry { Pattern = header, Command = value => Set(parameter, value) });
        }

        public void SetScpiQuery(IDataParameter parameter, string header)
        {
            Entries.Add(new ScpiEntry { Pattern = header, Query = ((DataParameter)parameter).Format });
        }

        public void SetScpiAlias(IDataParameter parameter, string header, bool command, bool query)
        {
            if (command)
                SetScpiCommand(parameter, header);
            if (query)
                SetScpiQuery(parameter, header);
        }

        public void SetImmediateActionCommand(ImmediateAction action, string header)
        {
            Entries.Add(new ScpiEntry { Pattern = header, Command = value => action.Execute() });
        }

        private static void Set(IDataParameter parameter, string value)
        {
            if (!parameter.Enabled)
                throw new ScpiException(ScpiStatusNumber.SettingsConflict, parameter.DisabledErrorMessage);
            try
            {
                ((DataParameter)parameter).Parse(value);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
            {
                throw new ScpiException(ScpiStatusNumber.IllegalParameterValue, null);
            }
        }
    }

    /// <summary>Runs one SCPI line against the host's commands, the application's registrations and its tree.</summary>
    internal class ScpiSession
    {
        private readonly ApplicationBase _app;
        private readonly MessageService _messages;
        private readonly ScpiExtender _host = new ScpiExtender();

        internal ScpiSession(ApplicationBase app, MessageService messages)
        {
            _app = app;
            _messages = messages;
            _host.Entries.Add(new ScpiEntry { Pattern = "*RST", Command = value => app.Preset(false) });
            _host.Entries.Add(new ScpiEntry { Pattern = ":SYSTem:ERRor[:NEXT]", Query = messages.Next });
        }

        internal string Execute(string line)
        {
            // The whole line is taken as one command: a semicolon does not start a new one here,
            // unlike SCPI, where ';' joins several commands in one program message.
            line = line.Trim();
            if (line.Length == 0)
                return null;
            try
            {
                int space = line.IndexOfAny(new[] { ' ', '\t' });
                string header = space < 0 ? line : line.Substring(0, space);
                string arguments = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
                bool query = header.EndsWith("?");
                string[] tokens = header.TrimEnd('?').TrimStart(':').Split(':');

                var entries = _host.Entries.Concat(_app.ScpiExtender.Entries).Concat(_app.ApplicationTree.Registrations.Entries);
                foreach (ScpiEntry entry in entries)
                {
                    if ((query ? entry.Query != null : entry.Command != null) && ScpiHeader.Matches(entry.Pattern, tokens))
                    {
                        if (query)
                            return entry.Query();
                        entry.Command(arguments);
                        return null;
                    }
                }

                ScpiNode node = _app.ApplicationTree.Find(tokens, 0);
                if (query && node?.Query != null)
                    return node.Query.Reply();
                if (!query && node?.Command != null)
                {
                    node.Command.Execute(arguments);
                    return null;
                }
                throw new ScpiException(ScpiStatusNumber.UndefinedHeader, null);
            }
            catch (ScpiException e)
            {
                _messages.PostErrorMsg(e.Code, e.Message);
            }
            catch (Exception e)
            {
                _messages.PostErrorMsg(ScpiStatusNumber.ExecutionError, e.Message);
            }
            return null;
        }
    }
}
