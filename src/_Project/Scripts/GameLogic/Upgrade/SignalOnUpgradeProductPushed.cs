/*
 * Parameterless signal type with no payload and no members of its own.
 */
namespace AllaVex.GameLogic.Upgrade
{
    using strange.extensions.signal.impl;
    
    public class SignalOnUpgradeProductPushed : Signal
    {

    }
}
