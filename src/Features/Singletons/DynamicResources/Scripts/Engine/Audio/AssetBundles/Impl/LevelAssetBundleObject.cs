/*
 * Plain data carriers for level prefab lists: the From types pair a level number with a file name
 * and loaded object, and the To type adds a found flag and a full path. LevelsPrefabsToJsonData
 * also keeps the FileInfo of its JSON file.
 */
using System.Collections.Generic;
using System.IO;
using Assets.LanraRa.UI.Core.Components;
using UnityEngine;

namespace AllaVex.Engine.Utilities.AssetBundles.impl
{
    public class LevelsPrefabsFromJsonData
    {
        public List<LevelPrefabFromJsonData> levels;
    }
    public class LevelsPrefabsToJsonData
    {
        public List<LevelPrefabToJsonData> levels;
        public FileInfo jsonFile;
    }
    public class LevelPrefabFromJsonData
    {
        public int  level;
        public string file;
        public Object prefab;
    }
    public class LevelPrefabToJsonData : LevelPrefabFromJsonData
    {
        public bool isFound;
        public string fullPath;
    }
}
