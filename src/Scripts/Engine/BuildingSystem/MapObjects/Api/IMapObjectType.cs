namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Api
{
	/// <summary>
	/// The kind of a map object (a building type of the balance data): used as the tag of its id,
	/// Id&lt;IMapObjectType&gt; (IMapObject.ObjectTypeID), apart from the id of a placed object, Id&lt;IMapObject&gt;.
	/// </summary>
	public interface IMapObjectType
	{
	}
}
