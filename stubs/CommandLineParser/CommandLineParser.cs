// Stand-in for the CommandLineParser argument library, which no package registry here serves. It
// holds only the members that CommandArguments and Extensions use: the argument attributes, the
// certification that one argument requires others, and the parser that fills the properties,
// checks the arguments and prints the usage.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using CommandLineParser.Arguments;
using CommandLineParser.Exceptions;
using CommandLineParser.Extensions;
using CommandLineParser.Validation;

namespace CommandLineParser.Arguments
{
	[AttributeUsage(AttributeTargets.Property)]
	public abstract class ArgumentAttribute : Attribute
	{
		protected ArgumentAttribute(Type type, char shortName, string longName)
		{
			Type = type;
			ShortName = shortName;
			LongName = longName;
		}

		public Type Type { get; }
		public char ShortName { get; }
		public string LongName { get; }
		public string[] Aliases { get; set; } = new string[0];
		public bool Optional { get; set; }
		public bool AllowMultiple { get; set; }
		public string Description { get; set; }
		public object DefaultValue { get; set; }
	}

	/// <summary>
	/// An argument without a value: given means true.
	/// </summary>
	public class SwitchArgumentAttribute : ArgumentAttribute
	{
		public SwitchArgumentAttribute(char shortName, string longName, bool defaultValue) : base(typeof(bool), shortName, longName)
		{
			DefaultValue = defaultValue;
		}
	}

	/// <summary>
	/// An argument followed by one value of the given type; with AllowMultiple, each repetition adds
	/// one to an array.
	/// </summary>
	public class ValueArgumentAttribute : ArgumentAttribute
	{
		public ValueArgumentAttribute(Type type, char shortName) : base(type, shortName, null) { }
		public ValueArgumentAttribute(Type type, char shortName, string longName) : base(type, shortName, longName) { }
	}

	/// <summary>
	/// A value argument whose value must be one of AllowedValues, separated by ';'.
	/// </summary>
	public class EnumeratedValueArgumentAttribute : ValueArgumentAttribute
	{
		public EnumeratedValueArgumentAttribute(Type type, char shortName, string longName) : base(type, shortName, longName) { }

		public string AllowedValues { get; set; }
		public bool IgnoreCase { get; set; }
	}
}

namespace CommandLineParser.Validation
{
	/// <summary>
	/// When the argument is given, each of the comma-separated required arguments must be given too.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class ArgumentRequiresOtherArgumentsCertification : Attribute
	{
		public ArgumentRequiresOtherArgumentsCertification(string argument, string requiredArguments)
		{
			Argument = argument;
			RequiredArguments = requiredArguments.Split(',');
		}

		public string Argument { get; }
		public string[] RequiredArguments { get; }
	}
}

namespace CommandLineParser.Exceptions
{
	public class CommandLineException : Exception
	{
		public CommandLineException(string message) : base(message) { }
	}
}

namespace CommandLineParser.Extensions
{
	public static class ArgumentExtensions
	{
		/// <summary>
		/// True when the name is the argument's short name, long name or one of its aliases.
		/// </summary>
		public static bool IsNamed(this ArgumentAttribute argument, string name)
		{
			return name == argument.ShortName.ToString() || name == argument.LongName || argument.Aliases.Contains(name);
		}
	}
}

namespace CommandLineParser
{
	public class CommandLineParser
	{
		private readonly List<KeyValuePair<PropertyInfo, ArgumentAttribute>> _arguments = new List<KeyValuePair<PropertyInfo, ArgumentAttribute>>();
		private readonly List<ArgumentRequiresOtherArgumentsCertification> _certifications = new List<ArgumentRequiresOtherArgumentsCertification>();
		private object _target;

		public string ShowUsageHeader { get; set; }

		public void ExtractArgumentAttributes(object target)
		{
			_target = target;
			foreach (var property in target.GetType().GetProperties())
			{
				foreach (ArgumentAttribute argument in property.GetCustomAttributes(typeof(ArgumentAttribute), true))
				{
					_arguments.Add(new KeyValuePair<PropertyInfo, ArgumentAttribute>(property, argument));
				}
			}
			_certifications.AddRange(target.GetType().GetCustomAttributes(typeof(ArgumentRequiresOtherArgumentsCertification), true)
				.Cast<ArgumentRequiresOtherArgumentsCertification>());
		}

		/// <summary>
		/// Reads "-x value", "--name value" and switches, then sets every property: a given value, else
		/// the default (an empty array for a repeatable argument).
		/// </summary>
		public void ParseCommandLine(string[] args)
		{
			// Keyed by property: attributes compare equal by their values, not by identity.
			var given = new Dictionary<PropertyInfo, List<string>>();
			for (var i = 0; i < args.Length; i++)
			{
				var pair = Find(args[i]) ?? throw new CommandLineException($"Unknown argument {args[i]}.");
				var argument = pair.Value;
				if (!given.ContainsKey(pair.Key))
				{
					given[pair.Key] = new List<string>();
				}
				if (argument is SwitchArgumentAttribute)
				{
					continue;
				}
				if (++i == args.Length)
				{
					throw new CommandLineException($"Argument {args[i - 1]} has no value.");
				}
				if (argument is EnumeratedValueArgumentAttribute enumerated && !enumerated.AllowedValues.Split(';')
					.Contains(args[i], enumerated.IgnoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal))
				{
					throw new CommandLineException($"Value {args[i]} of argument {args[i - 1]} is not one of {enumerated.AllowedValues}.");
				}
				given[pair.Key].Add(args[i]);
			}

			var givenArguments = _arguments.Where(pair => given.ContainsKey(pair.Key)).Select(pair => pair.Value).ToArray();
			foreach (var certification in _certifications.Where(c => givenArguments.Any(a => a.IsNamed(c.Argument))))
			{
				var missing = certification.RequiredArguments.Where(name => !givenArguments.Any(a => a.IsNamed(name))).ToArray();
				if (missing.Any())
				{
					throw new CommandLineException($"Argument {certification.Argument} requires {string.Join(", ", missing)}.");
				}
			}

			foreach (var pair in _arguments)
			{
				pair.Key.SetValue(_target, ValueOf(pair.Value, given.TryGetValue(pair.Key, out var values) ? values : null));
			}
		}

		public void ShowUsage()
		{
			Console.WriteLine(ShowUsageHeader);
			foreach (var argument in _arguments.Select(pair => pair.Value))
			{
				var names = new[] { argument.LongName }.Concat(argument.Aliases).Where(name => name != null).Select(name => ", --" + name);
				Console.WriteLine($"\t-{argument.ShortName}{string.Concat(names)}\t{argument.Description}");
			}
		}

		private KeyValuePair<PropertyInfo, ArgumentAttribute>? Find(string token)
		{
			var name = token.StartsWith("--") ? token.Substring(2) : token.StartsWith("-") && token.Length == 2 ? token.Substring(1) : null;
			return _arguments.Where(pair => name != null && pair.Value.IsNamed(name)).Cast<KeyValuePair<PropertyInfo, ArgumentAttribute>?>().FirstOrDefault();
		}

		private static object ValueOf(ArgumentAttribute argument, List<string> values)
		{
			if (argument is SwitchArgumentAttribute)
			{
				return values != null || (bool)argument.DefaultValue;
			}
			if (argument.AllowMultiple)
			{
				var array = Array.CreateInstance(argument.Type, values?.Count ?? 0);
				for (var i = 0; i < array.Length; i++)
				{
					array.SetValue(Convert.ChangeType(values[i], argument.Type, CultureInfo.InvariantCulture), i);
				}
				return array;
			}
			return values == null ? argument.DefaultValue : Convert.ChangeType(values.Last(), argument.Type, CultureInfo.InvariantCulture);
		}
	}
}
