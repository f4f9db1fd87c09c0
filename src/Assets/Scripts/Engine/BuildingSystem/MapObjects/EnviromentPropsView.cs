/*
 * Static map prop view that turns off components, graphics, listeners and freeing, keeps depth
 * sorting on, and only shows or hides its GameObject.
 */
namespace Assets.Scripts.Engine.BuildingSystem.MapObjects
{
	public class EnviromentPropsView : MapObjectView
	{
		public override bool IgnoreDepthSort => false;

		protected override System.Collections.Generic.List<string> GetComponentsNames()
		{
			return null;
		}

		protected override void SetMapObjectGraphics()
		{
		}

		protected override void AddListeners()
		{
		}

		protected override void RemoveListeners()
		{
		}

		public void SetActive(bool activeSelf)
		{
			CacheMonobehavior.CachedGameObject.SetActive(activeSelf);
		}

		public override void FreeObject()
		{
		}
	}
}
