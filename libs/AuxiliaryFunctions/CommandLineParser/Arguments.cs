using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using NLog;

namespace AuxiliaryFunctions.CommandLineParser
{
    /// <summary>
    /// One command line argument: whether it was given and its values.
    /// </summary>
    public interface IArgument
    {
        string Name { get; }
        bool IsSet { get; }
        IList<string> Values { get; }
    }

    /// <summary>
    /// The program's command line. Arguments start with '/' or '-' and are followed by their
    /// values ("/configpath D:\Config", "/L:en-US"). A registered name is either a word, which
    /// takes the given number of values, or a regular expression matched against the whole
    /// argument with its values, whose groups become the values ("CommandPort:(\d+)").
    /// </summary>
    public class Arguments
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        private class Argument : IArgument
        {
            public Argument(string name, int numberOfValues) { Name = name; NumberOfValues = numberOfValues; }
            public string Name { get; }
            public int NumberOfValues { get; }
            public bool IsSet { get; set; }
            public IList<string> Values { get; set; } = new string[0];
        }

        private readonly Dictionary<string, Argument> m_Arguments = new Dictionary<string, Argument>();
        private List<string[]> m_Given = new List<string[]>();

        public static Arguments Instance { get; } = new Arguments();

        public Arguments AddArgument(string name, int numberOfValues = 0)
        {
            lock (m_Arguments)
            {
                m_Arguments[name] = new Argument(name, numberOfValues);
            }
            return this;
        }

        /// <summary>
        /// Sets the registered arguments from args. An argument nobody registered and one with too
        /// few values are reported in the log and stay unset.
        /// </summary>
        public void EvaluateArguments(string[] args)
        {
            lock (m_Arguments)
            {
                foreach (var argument in m_Arguments.Values)
                {
                    argument.IsSet = false;
                    argument.Values = new string[0];
                }
                m_Given = new List<string[]>();
                args = args ?? new string[0];
                for (int i = 0; i < args.Length; i++)
                {
                    if (!IsArgument(args[i]))
                    {
                        log.Warn("Command line value without an argument: {0}", args[i]);
                        continue;
                    }
                    var name = args[i].Substring(1);
                    var word = m_Arguments.Values.FirstOrDefault(a => IsWord(a.Name) && string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase));
                    if (word != null)
                    {
                        // A word takes its values whatever they look like, e.g. a path "/tmp".
                        var available = Math.Min(word.NumberOfValues, args.Length - i - 1);
                        var given = new[] { name }.Concat(args.Skip(i + 1).Take(available)).ToArray();
                        i += available;
                        m_Given.Add(given);
                        if (available < word.NumberOfValues)
                        {
                            log.Warn("Command line argument {0} needs {1} values, got {2}.", word.Name, word.NumberOfValues, available);
                            continue;
                        }
                        word.IsSet = true;
                        word.Values = given.Skip(1).ToArray();
                        continue;
                    }
                    var values = args.Skip(i + 1).TakeWhile(a => !IsArgument(a)).ToArray();
                    i += values.Length;
                    var text = new[] { name }.Concat(values).ToArray();
                    m_Given.Add(text);
                    if (!m_Arguments.Values.Where(a => !IsWord(a.Name)).Any(a => Match(a, text)))
                    {
                        log.Warn("Unknown command line argument: {0}", string.Join(" ", text));
                    }
                }
            }
        }

        /// <summary>
        /// The argument registered under name; a pattern nobody registered is matched against the
        /// given arguments, a word nobody registered is not set.
        /// </summary>
        public IArgument this[string name]
        {
            get
            {
                lock (m_Arguments)
                {
                    if (!m_Arguments.TryGetValue(name, out var argument))
                    {
                        argument = new Argument(name, 0);
                        if (!IsWord(name))
                        {
                            m_Given.Any(given => Match(argument, given));
                        }
                        m_Arguments.Add(name, argument);
                    }
                    return argument;
                }
            }
        }

        private static bool IsArgument(string arg) => arg.Length > 1 && (arg[0] == '/' || arg[0] == '-');

        private static bool IsWord(string name) => Regex.IsMatch(name, @"^\w+$");

        /// <summary>
        /// Matches a pattern against an argument with its values, e.g. "usesim *(\S+) *(\d*)"
        /// against "usesim sim.raw 10"; the groups become the values.
        /// </summary>
        private static bool Match(Argument argument, string[] given)
        {
            var match = Regex.Match(string.Join(" ", given), "^(?:" + argument.Name + ")$");
            if (!match.Success)
            {
                return false;
            }
            argument.IsSet = true;
            argument.Values = match.Groups.Cast<Group>().Skip(1).Select(g => g.Value).ToArray();
            return true;
        }
    }
}
