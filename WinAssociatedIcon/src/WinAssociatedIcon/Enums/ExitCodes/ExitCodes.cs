/*
 * Process exit codes; Program sets BadArguments (2) for wrong argument counts.
 */
namespace WinAssociatedIcon.Enums.ExitCodes
{
    public enum ExitCodes
    {
        Ok = 0,
        Fatal = 1,
        BadArguments = 2
    }
}
