/*
 * Declares a single-method contract, GetUDID, whose implementers return an identifier string.
 */
namespace Assets.LanraRa.ServerCommunication.Models.api
{
    public interface IUDID
    {
        string GetUDID();
    }
}
