using Assets.Scripts.Engine.Analytics.Model;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.Analytics
{
    // Игрок получил награду за достижение (для аналитики).
    public class SignalOnAchievementCompleted : Signal<AchievementInfo>
    {
    }
}
