/*
 * Registers the application's services and one ICommand handler per command data type in the given
 * container, then returns the same container. Shared instances use RegisterSingleton, and the rest
 * are factory lambdas that receive the container. The executor and the master, slave and wait-any
 * commands get the executor itself, so those commands can issue further commands through it.
 */
using Jalvivia.VPN.Application;
using Jalvivia.VPN.Application.Commands;
using Jalvivia.VPN.Application.Commands.Infrastructure;
using Jalvivia.VPN.Application.Commands.Vpn;
using Jalvivia.VPN.Application.Services;
using Jalvivia.VPN.Contracts;
using Jalvivia.VPN.Contracts.Commands;
using Jalvivia.VPN.Contracts.Commands.Infrastructure;
using Jalvivia.VPN.Contracts.Commands.Vpn;
using Jalvivia.VPN.Contracts.Services;

namespace Jalvivia.VPN.Console.Application
{
	public static class ContainerBuilder
	{
		public static Container Build(Container container)
		{
			// The container registers itself so that anything resolving IContainer receives this
			// instance.
			container.RegisterSingleton<IContainer>(container);
			container.RegisterSingleton<ILog>(new NLogLogger());
			// ILog must already be registered here, because it is resolved immediately rather than
			// inside a factory.
			container.RegisterSingleton<INotifier>(new ConsoleNotifier(container.Get<ILog>()));
			container.Register<IProcessWatcher>(c => new ProcessWatcher());
			container.Register<IVpnAdapter>(c => new VpnAdapter(c.Get<ILog>()));
			container.Register<IExecutionContext>(c => new ExecutionContext());

			container.RegisterSingleton<ICommandExecutor>(new CommandExecutor(container));
			container.Register<ICommand<ConnectCommandData>>(c => new ConnectCommand(c.Get<INotifier>(), c.Get<IVpnAdapter>(), c.Get<ILog>()));
			container.Register<ICommand<DisconnectCommandData>>(c => new DisconnectCommand(c.Get<IVpnAdapter>(), c.Get<ILog>()));
			container.Register<ICommand<StatusCommandData>>(c => new StatusCommand(c.Get<IVpnAdapter>(), c.Get<ILog>()));

			container.Register<ICommand<LogHostCommandData>>(c => new LogHostCommand(c.Get<ILog>()));
			container.Register<ICommand<ExitCommandData>>(c => new ExitCommand(c.Get<ILog>()));

			container.Register<ICommand<RunMasterCommandData>>(c => new RunMasterCommand(c.Get<ICommandExecutor>(), c.Get<ILog>()));
			container.Register<ICommand<RunSlaveCommandData>>(c => new RunSlaveCommand(c.Get<ICommandExecutor>()));
			container.Register<ICommand<StartSlaveCommandData>>(c => new StartSlaveCommand(c.Get<ILog>()));
			container.Register<ICommand<WaitAnyCommandData>>(c => new WaitAnyCommand(c.Get<ICommandExecutor>()));
			container.Register<ICommand<WaitCommandData>>(c => new WaitCommand(c.Get<IProcessWatcher>(), c.Get<ILog>()));

			return container;
		}
	}
}
