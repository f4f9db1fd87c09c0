/*
 * A signal without arguments, subclassed so that it has its own type to bind and inject.
 */
using strange.extensions.signal.impl;

namespace AllaVex.Engine.UI.Views.WorldSpaceUI
{
    public class SignalOnAchievementAttentionTap : Signal
    {

    }
}
