/*
 * Declares a local store rooted at a path and a name. It holds objects that are added, checked,
 * removed, cleared, saved, loaded, and read back by type, either singly or as arrays.
 */
using System;

namespace Assets.LanraRa.Utilities.DataManager.Models.api
{
    public interface ILocalDataManager
    {
        bool SaveAfterClose
        {
            get;
            set;
        }

        void Init(String rootPath, String rootName);

        void SaveData();

        void LoadData();

        void AddData(object data);

        bool isContains(object data);

        void Remove(object data);
        
        void ClearData();

        T GetData<T>();

        T[] GetDataArray<T>();
    }
}
