/*
 * The task panel reuses the shared burger container unchanged.
 */
namespace Assets.Scripts.Engine.UI.Views.Restaurant.Subviews
{
    public class TaskSubview : SubviewWithBurgersConatiner
    {
    }
}
