namespace AllaVex.Engine.BuildingSystem.MapObjects.ConstractAnimations
{
    /// <summary>
    /// The pools of the construction animations (the scaffolding shown over a building while it is built or upgraded),
    /// one pool a building size.
    /// </summary>
    public interface IConstractAnimationsContainer
    {
        /// <summary>An animation view for a building of this size (its dimension in cells) taken from its pool, or null when there is none of that size.</summary>
        ConstractAnimationView GetAnimationView(int viewSize);
    }
}
