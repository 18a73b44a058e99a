/*
 * Runs one payload type; the in modifier lets a handler for CommandData serve every subtype.
 */
namespace Jalvivia.VPN.Contracts.Commands.Infrastructure
{
    public interface ICommand<in T>
    {
        void Execute(T data, IExecutionContext context);
    }
}
