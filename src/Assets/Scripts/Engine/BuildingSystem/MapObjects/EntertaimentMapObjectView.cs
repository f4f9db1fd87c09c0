/*
 * View for an entertainment building. It adds a power-need highlight component to the base
 * component list and initializes or disposes it alongside the base components. It also builds a
 * power-need highlight material from the building's sprite atlas, tinted with the global
 * power-need colours.
 */
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using UnityEngine;

namespace AllaVex.Engine.BuildingSystem.MapObjects
{
	public class EntertaimentMapObjectView : ProduceHappinessMapObjectView, INeedPowerMapObjectView
	{
		public Material NeedPowerHighlightingMaterial { get; protected set; }

		protected override System.Collections.Generic.List<string> GetComponentsNames()
		{
			System.Collections.Generic.List<string> componentsNames = base.GetComponentsNames();
			componentsNames.Add("PowerNeedHighlightComponent");
			return componentsNames;
		}

		public IHighlightComponent PowerNeedHighlightComponent
		{
			get { return GetCachedComponent<PowerNeedHighlightComponent>(); }
		}

		protected override void InitializeComponents()
		{
			base.InitializeComponents();
			// Initialization is skipped when the component is missing or already initialized.
			if (PowerNeedHighlightComponent != null && !PowerNeedHighlightComponent.IsInitilized)
			{
				PowerNeedHighlightComponent.InitializeComponent(this);
			}
		}

		protected override void DisposeComponents()
		{
			base.DisposeComponents();
			if (PowerNeedHighlightComponent != null)
			{
				PowerNeedHighlightComponent.DisposeComponent();
			}
		}

		protected override void SetMapObjectGraphics()
		{
			base.SetMapObjectGraphics();
			Texture2D atlas = jMapObjectDependencies.GetSpriteAtlas(SpriteName);
			Shader highlightingShader = jGlobalMapObjectViewSettings.BuildingHighlightingShader;
			// Only the first call copies the shared atlas material; later calls recolour and
			// retexture the same copy, leaving the shared material untouched.
			Material highlightingMaterial = NeedPowerHighlightingMaterial ?? new Material(jMapObjectDependencies.GetSharedAtlasMaterial(SpriteName, highlightingShader));
			highlightingMaterial.SetColor("_Color", jGlobalMapObjectViewSettings.BuildingNeedPowerColor.MainColor);
			highlightingMaterial.SetColor("_OutlineColor", jGlobalMapObjectViewSettings.BuildingNeedPowerColor.OutlineColor);
			highlightingMaterial.SetTexture("_MainTex", atlas);
			NeedPowerHighlightingMaterial = highlightingMaterial;
		}
	}
}
