/*
 * Lists the bank start tabs; Soft is 0, so default(StartTabType) is Soft.
 */
namespace Assets.Scripts.Engine.UI.Views.Bank
{
    public enum StartTabType
    {
        Soft = 0, // по умолчанию
        Hard,
        Gems
    }
}
