/*
 * Declares StrangeIoC signal types for tutorial events. Each generic argument is the payload
 * listeners receive, such as the created or removed road view or the new student count. The class
 * bodies add nothing.
 */
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.GameLogic.SoftTutorial;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.StartApplicationSequence.Tutorial
{
    public class SignalTutorialRoadCreate : Signal<RoadMapObjectView>
    {

    }

    public class SignalTutorialRoadRemove : Signal<RoadMapObjectView>
    {

    }

    public class SignalTutorialOnConfirmConstruct : Signal<MapObjectView>
    {

    }

    public class SignalTutorialOnSetNewStudentsCount : Signal<int>
    {

    }

    public class SignalTutorialHowToAnimationEnded : Signal
    {

    }

    public class SwitchOffTutorialSignal : Signal<bool>
    {

    }

    /// <summary>
    /// Carries the tutorial type plus a flag; the tester view dispatches it with false.
    /// </summary>
    public class SignalLaunchSoftTutorial : Signal<SoftTutorialType, bool>
    {

    }

    public class SignalSoftTutorialCompleted : Signal<SoftTutorialType>
    {

    }
}
