/*
 * Keeps an in-memory list of serializable objects of any type and persists it as one binary file
 * in a root directory. Each constructor calls Init, which stores the directory and file name and
 * loads the file at once. If no file exists, an empty root is created and written straight away.
 * Callers add, remove and query objects on the shared root object, then call SaveData to write the
 * whole list back with BinaryFormatter. The finalizer also saves when SaveAfterClose is set. Load
 * and save errors are logged rather than thrown, and a failed load leaves an empty list.
 */
namespace Assets.LanraRa.Utilities.DataManager.Models.impl
{
	using System;
	using System.Xml.Serialization;
	using UnityEngine;

	public class LocalDataManager : api.ILocalDataManager
	{
		public LocalDataManager()
		{
			this.Init(Application.persistentDataPath, "AppData.bin");
		}

		/// <summary>
		/// Runs whenever the garbage collector finalizes the instance, so this save happens at an
		/// unpredictable time and only if SaveAfterClose is true.
		/// </summary>
		~LocalDataManager()
		{
			if (this.SaveAfterClose)
			{
				this.SaveData();
			}
		}

		public LocalDataManager(string rootPath, string rootName)
		{
			this.Init(rootPath, rootName);
		}

		public bool SaveAfterClose
		{
			get; set;
		}

		protected RootObject rootObject;
		protected string rootPath;
		protected string rootName;
		protected bool isLoaded;

		public void Init(string rootPath, string rootName)
		{
			this.rootPath = rootPath;
			this.rootName = rootName;

			// Clearing the flag lets the LoadData call below read the file for the new path,
			// because LoadData returns early once a load has succeeded.
			this.isLoaded = false;

			this.LoadData();
		}

		/// <summary>
		/// Only the object's own type is checked, through IsSerializable; nothing is serialized
		/// until SaveData runs.
		/// </summary>
		public virtual void AddData(object data)
		{
			if (IsSerializable(data))
			{
				this.rootObject.StorageObjects.Add(data);
			}
			else
			{
				throw new Exception("The object is not serializable");
			}
		}

		public virtual bool isContains(object data)
		{
			return this.rootObject.StorageObjects.Contains(data);
		}

		public virtual void Remove(object data)
		{
			this.rootObject.StorageObjects.Remove(data);
		}

		/// <summary>
		/// Matches the exact runtime type, so a derived instance is not returned for a base T,
		/// unlike GetDataArray, which uses "is". The first match in insertion order wins, and
		/// default(T) is returned when nothing matches.
		/// </summary>
		public virtual T GetData<T>()
		{
			foreach (var item in this.rootObject.StorageObjects)
			{
				if (item.GetType() == typeof(T))
				{
					return (T)item;
				}
			}

			return default(T);
		}

		public virtual T[] GetDataArray<T>()
		{
			var result = new System.Collections.Generic.List<T>();

			foreach (var item in this.rootObject.StorageObjects)
			{
				if (item is T)
				{
					result.Add((T)item);
				}
			}

			return result.ToArray();
		}

		/// <summary>
		/// Passes for a type marked [Serializable] or an object implementing IXmlSerializable. A
		/// null argument throws at GetType.
		/// </summary>
		public static bool IsSerializable(object obj)
		{
			var type = obj.GetType();
			var is_class = type.IsSerializable;
			var is_custom_serialize = obj is IXmlSerializable;

			return is_class || is_custom_serialize;
		}

		public virtual void SaveData()
		{
			if (this.rootObject != null)
			{
				var path = this.rootPath;
				if (!System.IO.Directory.Exists(path))
				{
					System.IO.Directory.CreateDirectory(path);
				}

				path += "/" + this.rootName;

				System.IO.FileStream file = null;
				try
				{
					file = System.IO.File.Create(path);
					var binary = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

					binary.Serialize(file, this.rootObject);
					file.Close();
				}
				catch (Exception ex)
				{
					Debug.LogError(ex.Message);
				}
				finally
				{
					if (file != null)
					{
						try
						{
							file.Close();
						}
						catch (Exception ex)
						{
							Debug.LogError(ex.Message);
						}
					}
				}
			}
		}

		/// <summary>
		/// isLoaded is set only after a successful read, so after a failed read a later call tries
		/// the file again.
		/// </summary>
		public virtual void LoadData()
		{
			if (this.isLoaded)
			{
				return;
			}

			var path = this.rootPath + "/" + this.rootName;
			if (System.IO.File.Exists(path))
			{
				System.IO.FileStream file = null;
				try
				{
					file = System.IO.File.Open(path, System.IO.FileMode.Open);
					var binary = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

					this.rootObject = (RootObject)binary.Deserialize(file);
					this.isLoaded = true;
					file.Close();
				}
				catch (Exception ex)
				{
					this.rootObject = new RootObject();
					Debug.LogError(ex.Message);
				}
				finally
				{
					if (file != null)
					{
						try
						{
							file.Close();
						}
						catch (Exception ex)
						{
							Debug.LogError(ex.Message);
						}
					}
				}
			}
			else
			{
				// Writing the empty root right away means the file exists from the first run on.
				this.rootObject = new RootObject();
				this.SaveData();
			}
		}

		/// <summary>
		/// When no file exists, nothing happens, including to the in-memory list.
		/// </summary>
		public void ClearData()
		{
			var path = this.rootPath + "/" + this.rootName;
			if (System.IO.File.Exists(path))
			{
				System.IO.File.Delete(path);
				this.rootObject = new RootObject();
			}
		}

		/// <summary>
		/// Marked [Serializable] so BinaryFormatter can write it. The list is typed object so that
		/// different stored types can sit side by side.
		/// </summary>
		[System.Serializable]
		protected class RootObject
		{
			public System.Collections.Generic.List<object> StorageObjects;

			public RootObject()
			{
				this.StorageObjects = new System.Collections.Generic.List<object>();
			}
		}
	}
}
