/// <summary>
/// Where the character of a replic (ReplicsController.SaySomeText) stands and where its speech bubble is:
/// at the left or the right anchor, the bubble at its default height, some higher ("SomeUp") or above the character ("BubbleUp").
/// </summary>
public enum ReplicPosition
{
    Left = 0,

    Right = 1,

    LeftBubbleUp = 2,

    RightBubbleUp = 3,

    LeftSomeUp = 4,

    RightSomeUp = 5,
}
