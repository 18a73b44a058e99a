/*
 * Builds the service container once and runs a single command per invocation. Run logs start,
 * sends LogHostCommandData through the executor, parses the raw arguments, then dispatches exactly
 * one command by a fixed precedence: connect, disconnect, status, watch, help. If none of these is
 * selected, ExecuteCommand throws BadArgumentsException. Each handler resolves ICommandExecutor
 * from the container and passes it one command data object built from the parsed arguments.
 */
using System.Linq;
using Jalvivia.VPN.Application;
using Jalvivia.VPN.Contracts.Commands;
using Jalvivia.VPN.Contracts.Commands.Infrastructure;
using Jalvivia.VPN.Contracts.Commands.Vpn;
using Jalvivia.VPN.Contracts.Services;

namespace Jalvivia.VPN.Console.Application
{
	public class App
	{
		private readonly IContainer _container;

		public App()
		{
			_container = ContainerBuilder.Build(new Container());
		}

		public void Run(string[] args)
		{
			_container.Get<ILog>().Info("Start.");

			_container.Get<ICommandExecutor>().Execute(new LogHostCommandData());

			var arguments = args.Parse();

			ExecuteCommand(arguments);

			_container.Get<ILog>().Info("Completed.");
		}

		/// <summary>
		/// The order of checks decides conflicts. For example, "-c -w 42" connects rather than
		/// watches, and "-? -s" reports status rather than printing usage.
		/// </summary>
		private void ExecuteCommand(CommandArguments arguments)
		{
			if (arguments.Connect)
			{
				_container.Get<ILog>().Info("--conect");
				Connect(arguments);
				return;
			}
			if (arguments.Disconnect)
			{
				_container.Get<ILog>().Info("--disconnect");
				Disconnect(arguments);
				return;
			}
			if (arguments.Status)
			{
				_container.Get<ILog>().Info("--status");
				Status(arguments);
				return;
			}
			// A non-empty watch list alone, without -c, -d or -s, selects the watch path.
			if (arguments.Watch.Length > 0)
			{
				_container.Get<ILog>().Info("--watch");
				Watch(arguments);
				return;
			}
			if (arguments.Help)
			{
				arguments.ShowUsage();
				return;
			}

			throw new BadArgumentsException("Command is not supported. See help for usages.");
		}

		private void Connect(CommandArguments arguments)
		{
			var executor = _container.Get<ICommandExecutor>();

			// Only the first watched id becomes the main process id. With "-c -w 42 -w 7" it is
			// 42, and with no -w it is null.
			executor.Execute(new RunMasterCommandData
			{
				ConnectionOptions = arguments.GetOptions(),
				MainAppProcessId = arguments.Watch.Any() ? arguments.Watch.First() : null as int?
			});
		}

		private void Disconnect(CommandArguments arguments)
		{
			var executor = _container.Get<ICommandExecutor>();

			executor.Execute(new DisconnectCommandData
			{
				ConnectionName = arguments.Name
			});
		}

		private void Status(CommandArguments arguments)
		{
			var executor = _container.Get<ICommandExecutor>();

			executor.Execute(new StatusCommandData
			{
				ConnectionName = arguments.Name
			});
		}

		private void Watch(CommandArguments arguments)
		{
			var executor = _container.Get<ICommandExecutor>();
			// Duplicate ids are dropped, so "-w 5 -w 5 -w 9" yields [5, 9].
			var processIds = arguments.Watch.Distinct().ToArray();

			executor.Execute(new RunSlaveCommandData
			{
				ConnectionName = arguments.Name,
				ProcessIds = processIds,
			});
		}
	}
}
