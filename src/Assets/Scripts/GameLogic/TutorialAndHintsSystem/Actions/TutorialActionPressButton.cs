/*
 * Adds no members of its own; all behaviour comes from TutorialAction.
 */
namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialActionPressButton : TutorialAction
    {

      
    }
}
