/*
 * Extends IObjectsPull with a settable integer Level.
 */
namespace Assets.LanraRa.Utilities.Pulls
{
    public interface IObjectPullWithLevel
    :IObjectsPull
    {
        int Level
        {
            get;
            set;
        }
    }
}
