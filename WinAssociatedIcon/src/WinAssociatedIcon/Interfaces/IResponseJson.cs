/*
 * Shape of the JSON result: an encoded icon and a path.
 */
namespace WinAssociatedIcon.Interfaces
{
    internal interface IResponseJson
    {
        string Base64Image { get; set; }
        string Path { get; set; }
    }
}
