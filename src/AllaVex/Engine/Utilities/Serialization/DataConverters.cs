/*
 * Builds one shared Json.NET configuration for the game's data and wraps deserialization around
 * it. Every public nested class is a JsonConverter. CollectConverters finds them by reflection the
 * first time Converters is read, and CreateSettings copies that list into the cached Settings, so
 * adding a converter only takes declaring another public nested class. The JsonCreationConverter
 * subclasses map an interface to a concrete object: they ask AllaVexGameContext.InjectionBinder
 * for an instance when one is set and construct a fixed class otherwise, and four of them first
 * read an integer field of the JSON object to choose that class. The DeserializeObject wrappers
 * send every failure to ProcessError, which always rethrows and adds a hint when an interface had
 * no converter.
 */
using System;
using System.Collections.Generic;

using AllaVex.GameLogic.PlayerProfile.Models.Api;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using UnityEngine;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.OrderDesks;

using AllaVex.GameLogic.CityOrderDesk;


/// <summary>
/// Used only through its static members. Its nested public classes double as the converter
/// registry, so any public nested type that is not a JsonConverter makes CollectConverters throw.
/// </summary>
public class SerializationConverters
{

	/// <summary>
	/// Stays null until Converters is first read, then holds the list built by CollectConverters.
	/// </summary>
	private static List<JsonConverter> _converters;

	/// <summary>
	/// Result of CreateSettings, built on the first read of Settings and reused by every later
	/// deserialization that passes Settings.
	/// </summary>
	private static JsonSerializerSettings _settings;

	public static List<JsonConverter> Converters
	{
		get
		{
			// Lazy initialisation: the reflection scan runs only on the first read. Later reads
			// return the same list object, so a caller that edits it changes what later readers
			// see, but not an already built Settings, which holds its own copy.
			if(_converters == null)
			{

				CollectConverters();

			}

			return _converters;
		}
	}

	/// <summary>
	/// Instantiates every public nested type of SerializationConverters and keeps the instances as
	/// the converter list. The set of converters is therefore decided by which classes are declared
	/// public inside this class, not by a hand-kept list.
	/// </summary>
	private static void CollectConverters()
	{
		
		// A new list on each call, so running the scan again rebuilds the registry instead of
		// appending duplicates.
		_converters = new List<JsonConverter>();

		// The parameterless GetNestedTypes returns only public nested types, so a protected or
		// private nested converter is never registered. .NET does not promise an order for the
		// returned types, and that order matters wherever two converters accept the same
		// interface.
		Type[] nested = typeof(SerializationConverters).GetNestedTypes();

		
		foreach(Type nestedType in nested)
		{
			
			// Activator.CreateInstance needs a public parameterless constructor. A nested type
			// without one, or an abstract or open generic nested type, throws here and stops the
			// scan.
			object obj = Activator.CreateInstance(nestedType);


			// The type check happens after construction, so a nested type that is not a converter
			// is still instantiated once before the exception below reports its name.
			if(obj is JsonConverter)
			{
				JsonConverter converter = (JsonConverter)obj;

				_converters.Add(converter);
			}
			else
			{
				throw new Exception("nested class in SerializationConverters which is not JsonConverter detected! "+ nestedType.Name);
			}
		}
		Assets.LanraRa.Utilities.Break.Point();
	}

	public static JsonSerializerSettings Settings
	{
		get
		{

			// The ?? assignment builds the settings on the first read only. CreateSettings reads
			// Converters, so the reflection scan has happened by the time any caller holds
			// Settings.
			return _settings ?? (_settings = CreateSettings());
		}
	}

	/// <summary>
	/// Combines fixed Json.NET options with a snapshot of the converter registry. It is called
	/// once, through the Settings getter.
	/// </summary>
	private static JsonSerializerSettings CreateSettings()
	{
		// With TypeNameHandling.None no $type metadata is written or honoured, so members typed by
		// an interface depend on the converters here to get a concrete class.
		// NullValueHandling.Ignore skips null members when writing and leaves the target member
		// untouched when reading a JSON null. ObjectCreationHandling.Replace makes Json.NET assign
		// new collections and objects to members instead of filling ones already present, so
		// defaults on a binder-made instance are replaced, not merged.
		JsonSerializerSettings settings = new JsonSerializerSettings
		{
			TypeNameHandling = TypeNameHandling.None,
			NullValueHandling = NullValueHandling.Ignore,
			ObjectCreationHandling = ObjectCreationHandling.Replace
		};

		// Copied, so the settings keep the converter set as it stood at this moment.
		settings.Converters = new List<JsonConverter>(Converters);

		return settings;
	}

	/// <summary>
	/// Deserializes str into T using Settings, so every nested converter and the options above
	/// apply. A JSON literal null yields default(T). Any exception goes to ProcessError, which
	/// always throws, so callers never get default(T) as a failure signal and must catch errors
	/// themselves.
	/// </summary>
	public static T DeserializeObject<T>(string str)
	{
		// Returned as is only when the deserializer itself produces default. The catch never falls
		// through to the return, because ProcessError throws on both of its branches.
		T result = default(T);

		try
		{
				// Interface-typed members anywhere in the object graph, not only the root, are
				// resolved by the matching converter in Settings.
				result = JsonConvert.DeserializeObject<T>(str, Settings);
			
		}
		catch(Exception e)
		{

			// Control leaves the method here through the exception that ProcessError throws.
			ProcessError(e);
			
		}

		return result;
	}
	/// <summary>
	/// Non-generic form for when the target type is known only at run time. The parameter named T
	/// is a Type value, not a type parameter. Settings and error handling match the generic
	/// overload.
	/// </summary>
	public static object DeserializeObject(string str, Type T)
	{
		object result = null;

		try
		{
			// Passing T as the object type lets a converter whose CanConvert accepts T handle the
			// root object as well as nested members.
			result = JsonConvert.DeserializeObject(str, T, Settings);
		}
		catch(Exception e)
		{
				ProcessError(e);
			
		}

		return result;
	}


	/// <summary>
	/// Calls JsonConvert without Settings, so none of the nested converters, nor the null-ignore
	/// and replace options, apply unless Json.NET's global defaults supply them. A target with
	/// interface-typed members then cannot be instantiated and fails with the interface error that
	/// ProcessError rewraps.
	/// </summary>
	public static object DeserializeObjectWithoutConverters(string str, Type T)
	{
		object result = null;

		try
		{
			result = JsonConvert.DeserializeObject(str, T);
		}
		catch(Exception e)
		{
			ProcessError(e);

		}

		return result;
	}

	/// <summary>
	/// Never returns. It either throws a new JsonSerializationException that carries a hint ahead
	/// of the original message, or rethrows e unchanged.
	/// </summary>
	private static void ProcessError(Exception e)
	{
		// Matches only a JsonSerializationException whose message contains this text verbatim. Any
		// other wording or exception type takes the plain rethrow branch.
		if(e is JsonSerializationException && e.Message.Contains("Type is an interface or abstract class and cannot be instantated."))
		{
			// Only e.Message is carried into the new exception; e itself is not attached to it.
			// The hint points the reader to the interface named in that message.
			JsonSerializationException hintException = new JsonSerializationException("Looks like you forgot to write a converter for the interface named below in the SerializationConverters class.\n You should create nested converter class inherited from JsonCreationConverter<InterfaceNamedFromBelow> in the SerializationConverters class. \n\n" + e.Message);
			throw hintException;
		}
		else
		{
			throw e;
		}
	}

	/// <summary>
	/// Every IPlayerProfile in the JSON becomes the same class. The JObject is never inspected, so
	/// the choice depends only on whether the game context has a binder.
	/// </summary>
	public class ProfileConverte : AllaVex.Engine.Utilities.Serialization.JsonCreationConverter<IPlayerProfile>
	{
		protected override IPlayerProfile Create(Type objectType, JObject jObject)
		{
			// InjectionBinder is read on every call, so whether a bound instance or a directly
			// built object is used depends on the game context at deserialization time, not when
			// Settings was built. The same holds for every converter below.
			if(AllaVex.AllaVexGameContext.InjectionBinder != null)
			{
				return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IPlayerProfile>();
			}

			return new AllaVex.GameLogic.PlayerProfile.Models.Api.PlayerProfile();
		}
	}
	
	/// <summary>
	/// Empty body. All handling of IHintsBalanceData comes from the StrangeIoCConvrter base, and
	/// the class exists so that CollectConverters registers it.
	/// </summary>
	public class ConverterHintsBalanceData : AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<AllaVex.GameLogic.TutorialAndHintsSystem.Hints.IHintsBalanceData>
	{

	}

	/// <summary>
	/// Like the class above, this one only binds IHintBalanceItem to the StrangeIoCConvrter base.
	/// </summary>
	public class ConverterHintsBalanceItem : AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<AllaVex.GameLogic.TutorialAndHintsSystem.Hints.IHintBalanceItem>
	{

	}

	/// <summary>
	/// Chooses the concrete map-object class from the integer building_logic_type field. Each
	/// listed enum value maps to one interface and class pair, and every other value falls to the
	/// generic IMapObject or MMapObject.
	/// </summary>
	public class ConverterIMapObject : AllaVex.Engine.Utilities.Serialization.JsonCreationConverter<IMapObject>
	{
		protected override IMapObject Create(Type objectType, JObject jObject)
		{
			// The indexer returns null only when the key is absent. A key that is present with a
			// JSON null value is not null here and goes on to Value<int>.
			JToken jToken = jObject["building_logic_type"];

			if(jToken == null)
			{
				// A missing discriminator is fatal. An unknown value is not: the default case
				// below absorbs it.
				throw new Exception("MapObjectType is absent in " + jObject);

			}

			// The cast from int to the enum accepts any integer, even one with no named member,
			// and such a value matches no case. A token that cannot convert to int makes
			// Value<int> throw instead.
			MapObjectintTypes mapObjectType = (MapObjectintTypes)jToken.Value<int>();

			switch(mapObjectType)
			{
				// Example: a building_logic_type equal to DwellingHouse gives the binder's
				// IDwellingHouseMapObject when a binder is set, and a new MDwellingHouseMapObject
				// otherwise.
				case MapObjectintTypes.DwellingHouse:
					{
						return AllaVex.AllaVexGameContext.InjectionBinder == null
							? new Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl.MDwellingHouseMapObject()
							: AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.IDwellingHouseMapObject>();
					}
				case MapObjectintTypes.Warehouse:
					{
						// Written as an if and return instead of the conditional expression used
						// by the other cases. The result is the same either way.
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.IWarehouseMapObject>();
						}

						return new Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl.WarehouseMapObject();

					}
				// Road and IntercityRoad, further down, are separate enum values and resolve to
				// separate interfaces and classes.
				case MapObjectintTypes.Road:
					{
						return AllaVex.AllaVexGameContext.InjectionBinder == null
							? new AllaVex.GameLogic.BuildingSystem.MapObjects.Impl.MRoad()
							: AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IRoad>();
					}

				case MapObjectintTypes.CityHall:
					{
						return AllaVex.AllaVexGameContext.InjectionBinder == null
							? new Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl.MCityHall()
							: AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.ICityHall>();
					}
				case MapObjectintTypes.Museum:
					{
						return AllaVex.AllaVexGameContext.InjectionBinder == null
							? new Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl.MuseumBuilding()
							: AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.IMuseumBuilding>();
					}
				case MapObjectintTypes.Factory:
					{
						return AllaVex.AllaVexGameContext.InjectionBinder == null
							? new AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.Factories.FactoryObject()
							: AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories.IFactoryObject>();
					}
				case MapObjectintTypes.HeadQuarter:
					{
						return AllaVex.AllaVexGameContext.InjectionBinder == null
							? new Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl.MHeadQuarter()
							: AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.IHeadQuarter>();
					}
				case MapObjectintTypes.Laboratory:
					{
						return AllaVex.AllaVexGameContext.InjectionBinder == null
							? new Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl.MLaboratory()
							: AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.ILaboratory>();
					}
				case MapObjectintTypes.PowerPlant:
					{
						return AllaVex.AllaVexGameContext.InjectionBinder == null
							? new Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl.MPowerPlantMapObject()
							: AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.IPowerPlantMapObject>();
					}
				case MapObjectintTypes.Mine:
					{
						return AllaVex.AllaVexGameContext.InjectionBinder == null
							? new Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl.Mines.MineObject()
							: AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.Mines.IMineObject>();
					}
				case MapObjectintTypes.EntertainmentBuilding:
					{
						return AllaVex.AllaVexGameContext.InjectionBinder == null
							? new AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.EntertainmentBuilding()
							: AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.IEntertainmentBuilding>();
					}
				case MapObjectintTypes.Cinema:
					{
						return AllaVex.AllaVexGameContext.InjectionBinder == null
							? new Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl.AdControl.CinemaMapObject()
							: AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.AdControl.ICinemaBuilding>();
					}
				case MapObjectintTypes.AgriculturalField:
					{
						return AllaVex.AllaVexGameContext.InjectionBinder == null
							? new AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.AgriculturalFields.AgriculturalField()
							: AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.AgriculturalFields.IAgriculturalField>();
					}
				
				case MapObjectintTypes.Decoration:
					{
						// MDecorationMapObject and IDecorationMapObject resolve through the using
						// directives at the top rather than being fully qualified.
						return AllaVex.AllaVexGameContext.InjectionBinder == null
							? new MDecorationMapObject()
							: AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IDecorationMapObject>();
					}
				case MapObjectintTypes.OrderDesk:
					{
						return AllaVex.AllaVexGameContext.InjectionBinder == null
							? new Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.OrderDesks.OrderDeskMapBuilding()
							: AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IOrderDeskMapBuilding>();
					}
				case MapObjectintTypes.CityOrderDesk:
					{
						return AllaVex.AllaVexGameContext.InjectionBinder == null
							? new Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.CityOrderDesks.CityOrderDeskMapBuilding()
							: AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.CityOrderDesks.ICityOrderDeskMapBuilding>();
					}
				case MapObjectintTypes.SupplyFood:
					{
						return AllaVex.AllaVexGameContext.InjectionBinder == null
							? new AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood.SupplyFoodMapBuilding()
							: AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood.ISupplyFoodMapBuilding>();
					}
				case MapObjectintTypes.PowerStation:
					{
						return AllaVex.AllaVexGameContext.InjectionBinder == null
							? new AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.MPowerStationMapObject()
							: AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.IPowerStationMapObject>();
					}
				case MapObjectintTypes.Casino:
					{
						return AllaVex.AllaVexGameContext.InjectionBinder == null
							? new AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.MCasinoBuilding()
							: AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.ICasinoBuilding>();
					}
				case MapObjectintTypes.Burger:
					{
						return AllaVex.AllaVexGameContext.InjectionBinder == null
							? new AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.MBurgerBuilding()
							: AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.IBurgerBuilding>();
					}
				case MapObjectintTypes.TradingShop:
					{
						return AllaVex.AllaVexGameContext.InjectionBinder == null
							? new AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.MTradingShopBuilding()
							: AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.ITradingShopBuilding>();
					}
				case MapObjectintTypes.TradingMarket:
					{
						return AllaVex.AllaVexGameContext.InjectionBinder == null
							? new AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.MTradingMarketBuilding()
							: AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.ITradingMarketBuilding>();
					}
				case MapObjectintTypes.IntercityRoad:
					{
						return AllaVex.AllaVexGameContext.InjectionBinder == null
							? new AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.MIntercityRoad()
							: AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.IIntercityRoad>();
					}
				case MapObjectintTypes.Quests:
					{
						return AllaVex.AllaVexGameContext.InjectionBinder == null
							? new Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl.MQuestsBuilding()
							: AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.IQuestsBuilding>();
					}
				// Reached by any value without a case, including named enum members that have
				// none. Such objects are built as the base map object rather than a type-specific
				// class.
				default:
					{
						return AllaVex.AllaVexGameContext.InjectionBinder == null
							? new AllaVex.GameLogic.BuildingSystem.MapObjects.Impl.MMapObject()
							: AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IMapObject>();
					}
			}
		}
	}

	/// <summary>
	/// Binder instance of ICrystallPackData or a new CrystallPackData. The JSON content plays no
	/// part in the choice.
	/// </summary>
	public class CrystallPackDataConverter : AllaVex.Engine.Utilities.Serialization.JsonCreationConverter<AllaVex.GameLogic.Crystals.Api.ICrystallPackData>
	{
		protected override AllaVex.GameLogic.Crystals.Api.ICrystallPackData Create(Type objectType, JObject jObject)
		{
			if(AllaVex.AllaVexGameContext.InjectionBinder != null)
			{
				return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.Crystals.Api.ICrystallPackData>();
			}

			return new AllaVex.GameLogic.Crystals.Impl.CrystallPackData();
		}
	}

	/// <summary>
	/// Same binder-or-construct choice for the IMapObjectsData container, with MapObjectsData as
	/// the class built when no binder is set.
	/// </summary>
	public class MapObjectsDataConverter : AllaVex.Engine.Utilities.Serialization.JsonCreationConverter<IMapObjectsData>
	{
		protected override IMapObjectsData Create(Type objectType, JObject jObject)
		{
			if(AllaVex.AllaVexGameContext.InjectionBinder != null)
			{
				return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IMapObjectsData>();
			}

			return new AllaVex.GameLogic.BuildingSystem.MapObjects.Impl.MapObjectsData();
		}
	}



	/// <summary>
	/// IBillingsItemsData is also claimed by BillingsItemsDataConverter further down. When several
	/// converters in the list answer CanConvert for a type, Json.NET uses the first one it meets,
	/// and here that depends on the order GetNestedTypes returned.
	/// </summary>
	public class BillingsDataConverter : AllaVex.Engine.Utilities.Serialization.JsonCreationConverter<IBillingsItemsData>
	{
		protected override IBillingsItemsData Create(Type objectType, JObject jObject)
		{
			if(AllaVex.AllaVexGameContext.InjectionBinder != null)
			{
				return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IBillingsItemsData>();
			}

			return new BillingsItemsData();
		}
	}

	/// <summary>
	/// Shares IBillingsItem with BillingsItemConverter below. Whichever of the two comes first in
	/// the converter list handles that interface.
	/// </summary>
	public class BillingItemDataConverter : AllaVex.Engine.Utilities.Serialization.JsonCreationConverter<IBillingsItem>
	{
		protected override IBillingsItem Create(Type objectType, JObject jObject)
		{
			if(AllaVex.AllaVexGameContext.InjectionBinder != null)
			{
				return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IBillingsItem>();
			}

			return new BillingsItem();
		}
	}

	/// <summary>
	/// Empty subclass. Handling of IGiftCardItemList comes entirely from the StrangeIoCConvrter
	/// base.
	/// </summary>
	public class GiftCardItemListCoverter : AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<IGiftCardItemList>
	{

	}

	/// <summary>
	/// Binder instance of IGiftCardItem, or a new GiftCardItem when no binder is set.
	/// </summary>
	public class TangoItemDataConverter : AllaVex.Engine.Utilities.Serialization.JsonCreationConverter<IGiftCardItem>
	{
		protected override IGiftCardItem Create(Type objectType, JObject jObject)
		{
			if(AllaVex.AllaVexGameContext.InjectionBinder != null)
			{
				return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IGiftCardItem>();
			}

			return new GiftCardItem();
		}
	}


	/// <summary>
	/// The interface and the fallback class come from the City namespaces, unlike
	/// BusinessSectorsDataConverter below, which uses the BuildingSystem.City ones.
	/// </summary>
	public class BusinessSectorsDataContainerConverter : AllaVex.Engine.Utilities.Serialization.JsonCreationConverter
		<AllaVex.GameLogic.City.Models.Api.IBusinessSectorsData>
	{
		protected override AllaVex.GameLogic.City.Models.Api.IBusinessSectorsData Create(Type objectType, JObject jObject)
		{
			if(AllaVex.AllaVexGameContext.InjectionBinder != null)
			{
				return AllaVex.AllaVexGameContext.InjectionBinder
					.GetInstance<AllaVex.GameLogic.City.Models.Api.IBusinessSectorsData>();
			}

			return new AllaVex.GameLogic.City.Models.Impl.BusinessSectorsData();
		}
	}

	/// <summary>
	/// Binder instance of IProductsData, or a new ProductsData without a binder.
	/// </summary>
	public class ProductsDataContainerConverter :
		AllaVex.Engine.Utilities.Serialization.JsonCreationConverter<Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api.IProductsData>
	{
		protected override Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api.IProductsData Create(Type objectType, JObject jObject)
		{
			if(AllaVex.AllaVexGameContext.InjectionBinder != null)
			{
				return AllaVex.AllaVexGameContext.InjectionBinder
					.GetInstance<Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api.IProductsData>();
			}

			return new Assets.Scripts.GameLogic.BuildingSystem.Products.Models.impl.ProductsData();
		}
	}

	/// <summary>
	/// Handles a single IBusinessSector. The container interface is handled by
	/// BusinessSectorsDataContainerConverter above.
	/// </summary>
	public class BusinessSectorsDataConverter :
		AllaVex.Engine.Utilities.Serialization.JsonCreationConverter<AllaVex.GameLogic.BuildingSystem.City.Models.Api.IBusinessSector>
	{
		protected override AllaVex.GameLogic.BuildingSystem.City.Models.Api.IBusinessSector Create(Type objectType, JObject jObject)
		{
			if(AllaVex.AllaVexGameContext.InjectionBinder != null)
			{
				return AllaVex.AllaVexGameContext.InjectionBinder
					.GetInstance<AllaVex.GameLogic.BuildingSystem.City.Models.Api.IBusinessSector>();
			}

			return new AllaVex.GameLogic.BuildingSystem.City.Models.Impl.BusinessSector();
		}
	}

	/// <summary>
	/// Binder instance of ICityMap, or a new MCityMap.
	/// </summary>
	public class CityMapConverter :
		AllaVex.Engine.Utilities.Serialization.JsonCreationConverter<AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api.ICityMap>
	{
		protected override AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api.ICityMap Create(Type objectType, JObject jObject)
		{
			if(AllaVex.AllaVexGameContext.InjectionBinder != null)
			{
				return AllaVex.AllaVexGameContext.InjectionBinder
					.GetInstance<AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api.ICityMap>();
			}

			return new AllaVex.GameLogic.BuildingSystem.CityMap.Models.Impl.MCityMap();
		}
	}

	/// <summary>
	/// Binder instance of IGlobalCityMap, or a new MGlobalCityMap.
	/// </summary>
	public class GlobalCityMapConverter :
		AllaVex.Engine.Utilities.Serialization.JsonCreationConverter<AllaVex.GameLogic.BuildingSystem.GlobalCityMap.Models.IGlobalCityMap>
	{
		protected override AllaVex.GameLogic.BuildingSystem.GlobalCityMap.Models.IGlobalCityMap Create(Type objectType, JObject jObject)
		{
			if(AllaVex.AllaVexGameContext.InjectionBinder != null)
			{
				return AllaVex.AllaVexGameContext.InjectionBinder
					.GetInstance<AllaVex.GameLogic.BuildingSystem.GlobalCityMap.Models.IGlobalCityMap>();
			}

			return new AllaVex.GameLogic.BuildingSystem.GlobalCityMap.Models.MGlobalCityMap();
		}
	}

	/// <summary>
	/// The interface lives in the City models while the fallback MUserCity comes from the CityMap
	/// implementation namespace. Both paths still yield an IUserCity.
	/// </summary>
	public class CitiesDataConverter :
		AllaVex.Engine.Utilities.Serialization.JsonCreationConverter<AllaVex.GameLogic.BuildingSystem.City.Models.Api.IUserCity>
	{
		protected override AllaVex.GameLogic.BuildingSystem.City.Models.Api.IUserCity Create(Type objectType, JObject jObject)
		{
			if(AllaVex.AllaVexGameContext.InjectionBinder != null)
			{
				return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance
					<AllaVex.GameLogic.BuildingSystem.City.Models.Api.IUserCity>();
			}

			return new AllaVex.GameLogic.BuildingSystem.CityMap.Models.Impl.MUserCity();
		}
	}

	/// <summary>
	/// Declared protected, so the parameterless GetNestedTypes in CollectConverters does not return
	/// it. It is therefore not in Converters or Settings, and its Create runs only if something
	/// else supplies this converter.
	/// </summary>
	protected class AssetBundleDataContainerConverter :
		AllaVex.Engine.Utilities.Serialization.JsonCreationConverter<AllaVex.Engine.Utilities.AssetBundles.api.IMapObjectsAssetBundlesData>
	{
		protected override AllaVex.Engine.Utilities.AssetBundles.api.IMapObjectsAssetBundlesData Create(Type objectType, JObject jObject)
		{
			if(AllaVex.AllaVexGameContext.InjectionBinder != null)
			{
				return AllaVex.AllaVexGameContext.InjectionBinder
					.GetInstance<AllaVex.Engine.Utilities.AssetBundles.api.IMapObjectsAssetBundlesData>();
			}

			return new AllaVex.Engine.Utilities.AssetBundles.Impl.MapObjectsAssetBundlesData();
		}
	}

	/// <summary>
	/// Binder instance of IProducingItemData, or a new ProducingItemData.
	/// </summary>
	public class ProducingGoodConverter :
		AllaVex.Engine.Utilities.Serialization.JsonCreationConverter<AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories.IProducingItemData>
	{
		protected override AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories.IProducingItemData Create(Type objectType, JObject jObject)
		{
			if(AllaVex.AllaVexGameContext.InjectionBinder != null)
			{
				return AllaVex.AllaVexGameContext.InjectionBinder
					.GetInstance<AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories.IProducingItemData>();
			}

			return new AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.Factories.ProducingItemData();
		}
	}

	/// <summary>
	/// The classes from here through UserUnlockBuildingData have empty bodies. Each binds one
	/// interface to the StrangeIoCConvrter base so that CollectConverters registers it.
	/// </summary>
	public class ProduceSlotConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories.IProduceSlot>
	{

	}
	
	/// <summary>
	/// The class name carries no meaning for registration. Only being public, nested here and a
	/// JsonConverter count.
	/// </summary>
	public class BuildingsUnlockData :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches.IBuildingsUnlockData>
	{

	}

	public class BuildingUnlockData :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches.IBuildingUnlockData>
	{

	}
	/// <summary>
	/// IProductsToUnlockItem resolves through the using directives at the top, as do the two
	/// interfaces that follow.
	/// </summary>
	public class ProductsForRepairItemConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter
		<IProductsToUnlockItem>
	{

	}

	public class ProductForUpgradeConverter :
						AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter
						<IProductForUpgrade>
	{

	}

	public class ProductsForRepairConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter
		<IProductsToUnlock>
	{

	}

	public class BuildingsForPlayerLevelCount :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter
		<AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches.IBuildingsForPlayerLevelCount>
	{

	}

	public class UserUnlockBuildingsData :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter
		<AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches.IUserUnlockBuildings>
	{

	}

	public class UserUnlockBuildingData :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter
		<AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches.IUserUnlockBuilding>
	{

	}

	/// <summary>
	/// Picks the quest condition class from the integer condition_type field. Each case returns the
	/// binder instance of the case's interface when a binder is set, and a directly constructed
	/// class otherwise.
	/// </summary>
	public class ConditionConverter :
		AllaVex.Engine.Utilities.Serialization.JsonCreationConverter<AllaVex.GameLogic.Quests.ICondition>
	{
		protected override AllaVex.GameLogic.Quests.ICondition Create(Type objectType, JObject jObject)
		{
			// An absent key throws below. A present key with an unrecognised value is handled by
			// the default case instead.
			JToken jToken = jObject["condition_type"];

			if(jToken == null)
			{
				throw new Exception("Condition type is absent in " + jObject);

			}

			// Same integer-to-enum cast as in ConverterIMapObject: any integer is accepted, and
			// one with no case reaches default.
			AllaVex.GameLogic.Quests.ConditionTypes conditionType = (AllaVex.GameLogic.Quests.ConditionTypes)jToken.Value<int>();

			switch(conditionType)
			{
				// QuestAchived and QuestsDoneCount both produce IQuestsCompletedCondition or
				// MQuestsCompletedCondition, so objects of either type come out as the same class.
				case AllaVex.GameLogic.Quests.ConditionTypes.QuestAchived:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IQuestsCompletedCondition>();
						}

						return new MQuestsCompletedCondition();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.UserLevelAchived:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.Quests.IUserLevelAchivedCondition>();
						}

						return new AllaVex.GameLogic.Quests.UserLevelAchivedCondition();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.BuildingAchived:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.Quests.IBuildingBuildCondition>();
						}

						return new AllaVex.GameLogic.Quests.BuildingBuildCondition();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.BuildingsConstructed:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.Quests.IBuildBuildingsCondition>();
						}

						return new AllaVex.GameLogic.Quests.BuildBuildingsCondition();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.ProductProduced:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IProductsProducedCondition>();
						}

						return new ProductsProducedCondition();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.BuildingUnlocked:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IBuildingUnlockedCondition>();
						}

						return new MBuildingUnlockedCondition();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.CoinsGained:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.Quests.IGoldGainedCondition>();
						}

						return new MGoldGainedCondition();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.PremiumCoinsGained:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IPremiumGoldGainedCondition>();
						}

						return new MPremiumGoldGainedCondition();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.QuestsDoneCount:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IQuestsCompletedCondition>();
						}

						return new MQuestsCompletedCondition();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.PopulationAmount:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.Quests.IPopulationAchivedCondition>();
						}

						return new AllaVex.GameLogic.Quests.PopulationAchivedCondition();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.SatisfactionLevel:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IPopulationSatisfactionCondition>();
						}

						return new MPopulationSatisfactionCondition();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.CertainBuildingTypeBuilded:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.Quests.IBuildBuildingByTypeCondition>();
						}

						return new AllaVex.GameLogic.Quests.BuildBuildingByTypeCondition();
					}
				// The interface name here uses Form while the fallback class uses From. They are
				// distinct identifiers and must be kept as written.
				case AllaVex.GameLogic.Quests.ConditionTypes.CollectSoftCoinsFromCommercialBuildings:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<ICollectCoinsFormCommercialBuildingsCondition>();
						}

						return new MCollectCoinsFromCommercialBuildingsCondition();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.ResearchingsAmount:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IResearchCondition>();
						}

						return new ResearchCondition();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.AuctionSales:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IAuctionSalesCondition>();
						}

						return new AuctionSalesCondition();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.AuctionPurchases:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IAuctionPurchaseCondition>();
						}

						return new AuctionPurchaseCondition();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.SpendCoinsAuction:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IAuctionSpendCoinsCondition>();
						}

						return new AuctionSpendCoinsCondition();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.GetCoinsFromAuction:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IAuctionGetCoinsCondition>();
						}

						return new AuctionGetCoinsCondition();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.InviteFriends:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IInviteFriendsCondition>();
						}

						return new InviteFriendsCondition();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.AmountFriends:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IAmountFriendsCondition>();
						}

						return new AmountFriendsCondition();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.ProductsUniqueAmountProduced:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IUniqueProductsAmountProducedCondition>();
						}

						return new MUniqueProductsAmountProducedCondition();
					}
				// This case has no blank line before its return; its behaviour matches the other
				// cases.
				case AllaVex.GameLogic.Quests.ConditionTypes.UnlockSectorsForConstructions:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IUnlockSectorForConstruction>();
						}
						return new UnlockSectorForConstruction();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.SectorsOpened:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<ISectorsOpenedCondition>();
						}

						return new MSectorsOpenedCondition();
					}

				case AllaVex.GameLogic.Quests.ConditionTypes.ProductsTotalProduced:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IProductsTotalProducedCondition>();
						}

						return new MProductsTotalProducedCondition();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.CertainSectorOpened:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<ICertainSectorOpenedCondition>();
						}

						return new MCertainSectorOpenedCondition();
					}

				case AllaVex.GameLogic.Quests.ConditionTypes.OrderDeskOrders:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IOrderDeskCondition>();
						}

						return new OrderDeskCondition();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.CityRenamed:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<ICityRenamedCondition>();
						}

						return new CityRenamedCondition();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.RepairBuilding:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IRepairBuildingCondition>();
						}

						return new RepairBuildingCondition();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.CollectTaxes:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<ICollectTaxesCondition>();
						}

						return new CollectTaxesCondition();
					}
				// The interface and class names spelled WitnSector are used as they stand.
				case AllaVex.GameLogic.Quests.ConditionTypes.OrderDeskOrdersWithSectors:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IOrderDeskConditionWitnSector>();
						}
						return new OrderDeskConditionWitnSector();
					}

				case AllaVex.GameLogic.Quests.ConditionTypes.CertainQuestDone:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<ICertainQuestDoneCondition>();
						}

						return new CertainQuestDoneCondition();
					}

				case AllaVex.GameLogic.Quests.ConditionTypes.LoginSocialNetwork:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<ILoginSocialNetworkCondition>();
						}

						return new LoginSocialNetworkCondition();
					}

				case AllaVex.GameLogic.Quests.ConditionTypes.UpgradePowerStation:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IUpgradePowerStationCondition>();
						}

						return new UpgradePowerStationCondition();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.WinBurgerGame:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<IWinBurgerGameCondition>();
						}

						return new WinBurgerGameCondition();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.CoverBuildingsWithAreaOfEffect:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.Quests.ICoverBuildingsWithAreaOfEffectCondition>();
						}

						return new AllaVex.GameLogic.Quests.CoverBuildingsWithAreaOfEffectCondition();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.UseCasinoFreeSpin:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.Quests.IUseCasinoFreeSpinCondition>();
						}

						return new AllaVex.GameLogic.Quests.UseCasinoFreeSpinCondition();
					}
				case AllaVex.GameLogic.Quests.ConditionTypes.ConnectBuildingToRoad:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.Quests.IConnectBuildingToRoadCondition>();
						}

						return new AllaVex.GameLogic.Quests.ConnectBuildingToRoadCondition();
					}


					// Unlike a missing condition_type, which throws, an unmatched value only logs
					// a warning naming the type and returns an unknown-condition object, so one
					// unfamiliar condition does not stop the whole load.
					default:
						{
						Debug.LogWarning("Неизвестный кондишн! Возможно в SerializationConverters::ConditionConverter не хватает кейса для типа кондишна " + conditionType);

						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.Quests.IUnknownCondition>();
						}

						return new AllaVex.GameLogic.Quests.UnknownCondition();
						}
			}
		}
	}

	

	/// <summary>
	/// The order-desk interfaces from here through TruckSlot are all empty StrangeIoCConvrter
	/// subclasses, each declared so that CollectConverters picks up its interface.
	/// </summary>
	public class OrderDeskConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<AllaVex.GameLogic.OrderDesk.IOrderDesk>
	{

	}

	public class OrderDesksConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<AllaVex.GameLogic.OrderDesk.IOrderDesks>
	{

	}

	public class OrderSlotConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<AllaVex.GameLogic.OrderDesk.IOrderSlot>
	{

	}

	public class OrderAwardItemConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<IAwardItem>
	{

	}

	public class OrderProductItemConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<IProductRequirementItem>
	{

	}

	/// <summary>
	/// The converters from here to TruckSlot cover the CityOrderDesk interfaces, which that
	/// namespace's using directive at the top also imports.
	/// </summary>
	public class CityOrderDeskConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<AllaVex.GameLogic.CityOrderDesk.ICityOrderDesk>
	{

	}

	public class OrderTruckConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<AllaVex.GameLogic.CityOrderDesk.IOrderTruck>
	{

	}

	public class OrderTruckUnlockLevelConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<AllaVex.GameLogic.CityOrderDesk.IOrderTruckUnlockLevel>
	{

	}

	public class TruckSlot :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<AllaVex.GameLogic.CityOrderDesk.ITruckSlot>
	{

	}
	/// <summary>
	/// Picks the award class from the integer action_type field, using the same binder-or-construct
	/// choice per case as ConditionConverter.
	/// </summary>
	public class AwardActionsConverter :
		AllaVex.Engine.Utilities.Serialization.JsonCreationConverter<AllaVex.GameLogic.Quests.IAwardAction>
	{
		protected override AllaVex.GameLogic.Quests.IAwardAction Create(Type objectType, JObject jObject)
		{
			// An absent action_type throws. An unmatched value is logged and tolerated by the
			// default case.
			JToken jToken = jObject["action_type"];

			if(jToken == null)
			{
				throw new Exception("Action type is absent in " + jObject);

			}

			AllaVex.GameLogic.Quests.AwardActionTypes awardType = (AllaVex.GameLogic.Quests.AwardActionTypes)jToken.Value<int>();

			switch(awardType)
			{
				case AllaVex.GameLogic.Quests.AwardActionTypes.LevelUp:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder
								.GetInstance<AllaVex.GameLogic.Quests.ILevelUpAward>();
						}

						return new AllaVex.GameLogic.Quests.LevelUpAward();
					}
				case AllaVex.GameLogic.Quests.AwardActionTypes.SoftCurrency:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder
								.GetInstance<AllaVex.GameLogic.Quests.ISoftCurrencyAward>();
						}

						return new AllaVex.GameLogic.Quests.SoftCurrencyAward();
					}

				case AllaVex.GameLogic.Quests.AwardActionTypes.PremiumCurrency:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder
								.GetInstance<AllaVex.GameLogic.Quests.IPremiumCurrencyAward>();
						}

						return new AllaVex.GameLogic.Quests.PremiumCurrencyAward();
					}
				case AllaVex.GameLogic.Quests.AwardActionTypes.Experience:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder
								.GetInstance<AllaVex.GameLogic.Quests.IExperienceAward>();
						}

						return new AllaVex.GameLogic.Quests.ExperienceAward();
					}
				case AllaVex.GameLogic.Quests.AwardActionTypes.Resources:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder
								.GetInstance<AllaVex.GameLogic.Quests.IGiveProductAward>();
						}

						return new AllaVex.GameLogic.Quests.GiveProductAward();
					}
				// IGiveRandomProductAward resolves through a using directive, while the fallback
				// class is written fully qualified.
				case AllaVex.GameLogic.Quests.AwardActionTypes.GiveRandomProduct:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder
								.GetInstance<IGiveRandomProductAward>();
						}

						return new AllaVex.GameLogic.Quests.GiveRandomProductAward();
					}
				case AllaVex.GameLogic.Quests.AwardActionTypes.NanoGems:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder
								.GetInstance<AllaVex.GameLogic.Quests.INanoGemsAward>();
						}

						return new AllaVex.GameLogic.Quests.NanoGemsAward();
					}
				case AllaVex.GameLogic.Quests.AwardActionTypes.Crystal:
					{
						if(AllaVex.AllaVexGameContext.InjectionBinder != null)
						{
							return AllaVex.AllaVexGameContext.InjectionBinder
								.GetInstance<AllaVex.GameLogic.Quests.ILaboratoryCrystalsAward>();
						}

						return new AllaVex.GameLogic.Quests.LaboratoryCrystalsAward();
					}


				// No binder lookup here. An unmatched award type logs an error naming it and
				// always yields a directly built AwardAction, even when a binder is set.
				default:
					Debug.LogError("Неизвестный авард! Возможно в SerializationConverters::AwardActionsConverter не хватает кейса для типа аварда " + awardType);
					return new AllaVex.GameLogic.Quests.AwardAction();
			}

		}
	}

	/// <summary>
	/// The quest-related converters from here to UserQuestDataConverter are empty
	/// StrangeIoCConvrter subclasses, one per interface.
	/// </summary>
	public class AwardDescriptionsDataConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<AllaVex.GameLogic.Quests.IAwardDescriptionsData>
	{

	}


	public class QuestDataConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<AllaVex.GameLogic.Quests.IQuestBalanceData>
	{

	}

	public class DailyBonusBalanceDataConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<Assets.Scripts.GameLogic.DailyBonus.Api.IDailyBonusBalanceData>
	{

	}


	public class QuestConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<AllaVex.GameLogic.Quests.IQuest>
	{

	}

	public class UserQuestDataConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<AllaVex.GameLogic.Quests.IUserQuestData>
	{

	}




	/// <summary>
	/// The auction, energy, product-category and store converters below are also empty subclasses.
	/// Their behaviour lives in StrangeIoCConvrter.
	/// </summary>
	public class AuctionConfigsConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<AllaVex.GameLogic.Auction.IAuctionConfigData>
	{

	}

	public class EnergyDataConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.IEnergyData>
	{

	}

	public class ProductCategoriesDataConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<Assets.Scripts.GameLogic.BuildingSystem.ProductCategory.Models.Api.IProductCategoryData>
	{

	}
	public class ProductCategoryConverter :
	AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<Assets.Scripts.GameLogic.BuildingSystem.ProductCategory.Models.Api.IProductCategory>
	{

	}

	public class LotConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<AllaVex.GameLogic.Auction.ILot>
	{

	}

	/// <summary>
	/// This is the second converter for IBillingsItem, alongside BillingItemDataConverter above.
	/// Only one of them is used for that type: the first in the converter list.
	/// </summary>
	public class BillingsItemConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<IBillingsItem>
	{

	}

	/// <summary>
	/// This is the second converter for IBillingsItemsData, alongside BillingsDataConverter above,
	/// with the same first-match rule.
	/// </summary>
	public class BillingsItemsDataConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<IBillingsItemsData>
	{

	}

	public class SoftCurrencyBundlesDataConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<AllaVex.GameLogic.SoftCurrencyStore.ISoftCurrencyBundlesData>
	{

	}

	public class TradeShopLot :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<AllaVex.GameLogic.Auction.IShopLots>
	{

	}

	public class SoftCurrencyBundleConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<AllaVex.GameLogic.SoftCurrencyStore.ISoftCurrencyBundle>
	{

	}

	/// <summary>
	/// Binds IFoodSupplyService to the StrangeIoCConvrter base, so any member typed by that
	/// interface is created through this converter when Settings is used.
	/// </summary>
	public class SupplyFoodInfoContainerConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<IFoodSupplyService>
	{

	}

	

	public class SupplyFoodInfoConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<ISupplyFoodInfo>
	{

	}

	public class SupplyFoodSlotItemConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<ISupplyFoodSlotItem>
	{

	}

	/// <summary>
	/// The achievement and skip-interval converters that follow are empty StrangeIoCConvrter
	/// subclasses.
	/// </summary>
	public class AchievementsDataConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<AllaVex.GameLogic.Achievements.api.IAchievementsData>
	{

	}

	public class UserAchievementConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<AllaVex.GameLogic.Achievements.IUserAchievement>
	{

	}

	public class UserAchievementsDataConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<AllaVex.GameLogic.Achievements.IUserAchievementsData>
	{

	}

	public class SkipIntervalsDataConverter :
		AllaVex.Engine.Utilities.Serialization.StrangeIoCConvrter<ISkipIntervalsData>
	{

	}

	/// <summary>
	/// Picks the notification class from the integer type field. The three known types go through
	/// the binder or a direct construction.
	/// </summary>
	public class InGameNotificationConverter :
		AllaVex.Engine.Utilities.Serialization.JsonCreationConverter<AllaVex.GameLogic.InGameNotifications.IInGameNotification>
	{
		protected override AllaVex.GameLogic.InGameNotifications.IInGameNotification Create(Type objectType, JObject jObject)
		{
			// The key here is plain type, not a name like those used by the other discriminating
			// converters. A missing key throws.
			JToken jToken = jObject["type"];

			if(jToken == null)
			{
				throw new Exception("Notification type is absent in " + jObject);
			}

			AllaVex.GameLogic.InGameNotifications.NotificationTypes invitationType =
				(AllaVex.GameLogic.InGameNotifications.NotificationTypes)jToken.Value<int>();

			switch(invitationType)
			{
				case AllaVex.GameLogic.InGameNotifications.NotificationTypes.System:
					{
						return AllaVex.AllaVexGameContext.InjectionBinder == null ?
							new AllaVex.GameLogic.InGameNotifications.Extensions.SystemNotification() :
							AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.InGameNotifications.Extensions.ISystemNotification>();
					}
				case AllaVex.GameLogic.InGameNotifications.NotificationTypes.Gift:
					{
						return AllaVex.AllaVexGameContext.InjectionBinder == null ?
							new AllaVex.GameLogic.InGameNotifications.Extensions.GiftNotification() :
							AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.InGameNotifications.Extensions.IGiftNotification>();
					}
				case AllaVex.GameLogic.InGameNotifications.NotificationTypes.Help:
					{
						return AllaVex.AllaVexGameContext.InjectionBinder == null ?
							new AllaVex.GameLogic.InGameNotifications.Extensions.HelpNotification() :
							AllaVex.AllaVexGameContext.InjectionBinder.GetInstance<AllaVex.GameLogic.InGameNotifications.Extensions.IHelpNotification>();
					}

				// Returns a plain InGameNotification without asking the binder and without
				// logging, so an unrecognised notification type passes without notice.
				default:
					{
						return new AllaVex.GameLogic.InGameNotifications.InGameNotification();
					}
			}
		}
	}

	/// <summary>
	/// Stores bools as the integers 1 and 0 and reads back either that form or JSON true and false.
	/// Because it sits in Converters, it applies to every bool member whenever Settings is used,
	/// for writing as well as reading.
	/// </summary>
	public class BoolConverter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			// The cast unboxes, so value must be a boxed bool. True is written as 1 and false as
			// 0.
			writer.WriteValue((bool)value ? 1 : 0);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// Stays false unless TryParse succeeds. When TryParse fails, the integer comparison
			// decides the result.
			bool result = false;
			// Example: JSON true arrives as a boxed bool whose ToString gives True, which TryParse
			// accepts. A 1 written by WriteJson arrives as an integer, ToString gives 1, TryParse
			// fails and the comparison yields true. A 0, 2 or yes all give false. reader.Value is
			// used without a null check, so the token must carry a value.
			if (Boolean.TryParse(reader.Value.ToString(), out result))
				return result;
			else
				return reader.Value.ToString() == "1" ? true : false;
		}

		/// <summary>
		/// An exact type match, so only members declared as bool reach this converter.
		/// </summary>
		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(bool);
		}
	}

}
