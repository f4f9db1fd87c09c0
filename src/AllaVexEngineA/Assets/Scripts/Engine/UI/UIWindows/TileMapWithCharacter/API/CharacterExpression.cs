/// <summary>
/// The face (sprite) of the character who says a replic; with Hide the replic shows only its bubble, no character.
/// </summary>
public enum CharacterExpression
{
    Idle = 0,

    LookAt = 1,

    Attention = 2,

    Cool = 3,

    Hide = 4,
}
