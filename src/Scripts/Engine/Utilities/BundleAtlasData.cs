/*
 * JSON model mapping each atlas page key to its sprite names under "Page-SpritesNames", plus a
 * serializable pairing of an atlas texture with its sprite meshes.
 */
using Assets.LanraRa.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AllaVex.Engine.Utilities
{
    public class BundleAtlasData
    {
        [JsonProperty("Page-SpritesNames")]
        public Dictionary<string, List<string>> PageSpritesNames = new Dictionary<string, List<string>>();
    }

    [Serializable]
    public class AtlasData
    {
        public Texture2D Atlas;
        public List<Mesh> Sprites = new List<Mesh>();
    }
}
