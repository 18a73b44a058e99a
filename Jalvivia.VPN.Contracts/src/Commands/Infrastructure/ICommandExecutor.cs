/*
 * Executes any command payload and returns an execution context whose state is keyed by command
 * id.
 */
namespace Jalvivia.VPN.Contracts.Commands.Infrastructure
{
    public interface ICommandExecutor
    {
        IExecutionContext Execute(CommandData commandData);
    }
}
