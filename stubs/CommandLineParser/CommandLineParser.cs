// Replacement of the CommandLineArgumentsParser library, written from its callers in pritadex
// (ParsingTarget.cs and Main): only the members that they use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CommandLineParser.Arguments;
using CommandLineParser.Exceptions;
using CommandLineParser.Validation;

namespace CommandLineParser
{
    /// <summary>
    /// Each listed name counts by its first character only, checked against the short names used on
    /// the command line, so a long name in the list is matched through its initial alone; the
    /// library looks each listed name up among the arguments' short and long names.
    /// </summary>
    public class AdditionalArgumentsSettings
    {
        public bool AcceptAdditionalArguments { get; set; } = true;
    }

    public class CommandLineParser
    {
        private object target;
        private readonly List<KeyValuePair<FieldInfo, ArgumentAttribute>> arguments = new List<KeyValuePair<FieldInfo, ArgumentAttribute>>();

        public AdditionalArgumentsSettings AdditionalArgumentsSettings { get; } = new AdditionalArgumentsSettings();

        public bool ParsingSucceeded { get; private set; }

        public void ExtractArgumentAttributes(object parsingTarget)
        {
            target = parsingTarget;
            foreach (FieldInfo field in parsingTarget.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                ArgumentAttribute attribute = field.GetCustomAttribute<ArgumentAttribute>();
                if (attribute != null)
                {
                    arguments.Add(new KeyValuePair<FieldInfo, ArgumentAttribute>(field, attribute));
                }
            }
        }

        public void ParseCommandLine(string[] args)
        {
            ParsingSucceeded = false;
            if (args == null || args.Length == 0)
            {
                ShowUsage();
                return;
            }
            // An option that is not given leaves its field null, a switch its default.
            foreach (var argument in arguments)
            {
                SwitchArgumentAttribute switchArgument = argument.Value as SwitchArgumentAttribute;
                argument.Key.SetValue(target, switchArgument == null ? null : (object)switchArgument.DefaultValue);
            }
            HashSet<char> used = new HashSet<char>();
            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                if (!arg.StartsWith("-") || arg.Length < 2)
                {
                    if (!AdditionalArgumentsSettings.AcceptAdditionalArguments)
                    {
                        throw new CommandLineException("Unexpected argument: " + arg);
                    }
                    continue;
                }
                var found = arguments.FirstOrDefault(a => arg.StartsWith("--") ? arg.Substring(2) == a.Value.LongName : arg.Length == 2 && arg[1] == a.Value.ShortName);
                if (found.Value == null)
                {
                    throw new CommandLineException("Unknown argument: " + arg);
                }
                used.Add(found.Value.ShortName);
                if (found.Value is SwitchArgumentAttribute)
                {
                    found.Key.SetValue(target, true);
                    continue;
                }
                if (i + 1 >= args.Length)
                {
                    throw new CommandLineException("Value of argument " + arg + " is missing");
                }
                found.Key.SetValue(target, found.Value.Convert(args[++i]));
            }
            foreach (ArgumentGroupCertification certification in target.GetType().GetCustomAttributes<ArgumentGroupCertification>())
            {
                int count = certification.Arguments.Split(',').Count(name => name.Trim().Length > 0 && used.Contains(name.Trim()[0]));
                if (certification.Condition == EArgumentGroupCondition.ExactlyOneUsed && count != 1)
                {
                    throw new CommandLineException("Exactly one of the arguments " + certification.Arguments + " must be used");
                }
            }
            ParsingSucceeded = true;
        }

        public void ShowUsage()
        {
            Console.WriteLine("Usage:");
            foreach (var argument in arguments)
            {
                Console.WriteLine("  -" + argument.Value.ShortName + ", --" + argument.Value.LongName + "\t" + argument.Value.Description);
            }
        }
    }
}

namespace CommandLineParser.Exceptions
{
    public class CommandLineException : Exception
    {
        public CommandLineException(string message) : base(message)
        {
        }
    }
}

namespace CommandLineParser.Validation
{
    public enum EArgumentGroupCondition
    {
        /// <summary>
        /// ExactlyOneUsed is the only condition here, and the parser tests no other, while the
        /// library's enum also offers conditions such as AtLeastOneUsed and AllUsed.
        /// </summary>
        ExactlyOneUsed
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ArgumentGroupCertification : Attribute
    {
        public ArgumentGroupCertification(string arguments, EArgumentGroupCondition condition)
        {
            Arguments = arguments;
            Condition = condition;
        }

        public string Arguments { get; }
        public EArgumentGroupCondition Condition { get; }
    }
}

namespace CommandLineParser.Arguments
{
    [AttributeUsage(AttributeTargets.Field)]
    public abstract class ArgumentAttribute : Attribute
    {
        protected ArgumentAttribute(char shortName, string longName)
        {
            ShortName = shortName;
            LongName = longName;
        }

        public char ShortName { get; }
        public string LongName { get; }
        public string Description { get; set; }

        internal virtual object Convert(string value)
        {
            return value;
        }
    }

    public class SwitchArgumentAttribute : ArgumentAttribute
    {
        public SwitchArgumentAttribute(char shortName, string longName, bool defaultValue) : base(shortName, longName)
        {
            DefaultValue = defaultValue;
        }

        public bool DefaultValue { get; }
    }

    public class ValueArgumentAttribute : ArgumentAttribute
    {
        public ValueArgumentAttribute(Type type, char shortName, string longName) : base(shortName, longName)
        {
            ValueType = type;
        }

        public Type ValueType { get; }

        internal override object Convert(string value)
        {
            return System.Convert.ChangeType(value, ValueType);
        }
    }

    public class EnumeratedValueArgumentAttribute : ValueArgumentAttribute
    {
        public EnumeratedValueArgumentAttribute(Type type, char shortName, string longName) : base(type, shortName, longName)
        {
        }

        public string AllowedValues { get; set; }

        internal override object Convert(string value)
        {
            if (!AllowedValues.Split(';').Contains(value))
            {
                throw new CommandLineException("Value " + value + " of argument -" + ShortName + " is not allowed");
            }
            return base.Convert(value);
        }
    }

    public class FileArgumentAttribute : ArgumentAttribute
    {
        public FileArgumentAttribute(char shortName, string longName) : base(shortName, longName)
        {
        }

        public bool FileMustExist { get; set; }

        internal override object Convert(string value)
        {
            FileInfo file = new FileInfo(value);
            if (FileMustExist && !file.Exists)
            {
                if (!file.Directory.Exists)
                {
                    throw new DirectoryNotFoundException("Directory " + file.DirectoryName + " does not exist");
                }
                throw new FileNotFoundException("File " + file.FullName + " does not exist", file.FullName);
            }
            return file;
        }
    }
}
