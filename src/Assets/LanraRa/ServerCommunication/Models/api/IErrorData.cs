/*
 * Carries a server error as an integer type plus message text.
 */
namespace Assets.LanraRa.ServerCommunication.Models
{
    public interface IErrorData
    {
        int ErrorType { get; set; }
        string ErrorMessage { get; set; }
    }
}
