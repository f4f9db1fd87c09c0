/*
 * Holds one crystal pack and a nano_gems count, passed to ILaboratory.CollectCrystalsInLab
 * callbacks.
 */
namespace AllaVex.GameLogic.Crystals.Api
{
    public interface IUserCrystalsCollectResultData
    {
        ICrystallPackData crystals { get; set; }
        int nano_gems { get; set; }
    }
}
