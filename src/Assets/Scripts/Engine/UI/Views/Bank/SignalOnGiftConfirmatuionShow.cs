/*
 * A Strange signal type that carries no payload and adds no members.
 */
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.UI.Views.Bank
{
    public class SignalOnGiftConfirmatuionShow : Signal
    {
    }
}
