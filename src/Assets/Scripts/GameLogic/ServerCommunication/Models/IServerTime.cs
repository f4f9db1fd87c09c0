/*
 * Server time contract: the current UTC held as a long, changed only through SetTime.
 */
namespace AllaVex.GameLogic.ServerCommunication.Models
{
    public interface IServerTime
    {
        long CurrentUTC { get; }

        void SetTime(long utc);
    }
}
