/*
 * Loads and saves level data kept as XML strings in PlayerPrefs, falling back to XML text assets
 * in Resources when nothing is stored. Level locations and level metas are read, and flat level
 * lists are split into screens of eight keyed Set_0, Set_1 and so on. Stored data wins over
 * defaults, and saving overwrites the string under its key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Extentions.Monads;
using Data;
using UnityEngine;
using UnityEngine.UI;
using Utils;


namespace Components.Helpers
{
    public class LevelHelper
    {
        /// <summary>
        /// PlayerPrefs keys for the stored location XML and the stored level meta XML.
        /// </summary>
        public const string LevelsKey = "levels";
        public const string LevelMetasKey = "level_metas";

        private const string LocationAssetName = "Locations";
        private const string LevelMetasAssetName = "LevelMetas";

        /// <summary>
        /// Levels per screen; each Set_ key holds at most this many entries.
        /// </summary>
        private const int MaxCellsPerScreen = 8;

        /// <summary>
        /// try load from playerprefs
        /// </summary>
        public Data.ArrayOfLocations LoadSavedData()
        {
            // An empty stored string counts as nothing saved and yields null instead of parsing.
            string savedLevelsXmlString = PlayerPrefs.GetString(LevelsKey, string.Empty);
            return  string.IsNullOrEmpty(savedLevelsXmlString) ?
                 null :
                 XmlUtillity.ReadXmlFromString<Data.ArrayOfLocations>(savedLevelsXmlString);
        }

        private T LoadFromTextAsset<T>(string assetName)
        {
            // Loads an XML text asset from a Resources folder by name and deserializes it into T.
            TextAsset textAsset = Resources.Load<TextAsset>(assetName);
            return XmlUtillity.FromTextAsset<T>(textAsset);
        }


        private Dictionary<string, List<Level>> LoadDefaultLocationsData()
        {

            // Stored data is preferred; the bundled Locations asset is used only when nothing is
            // stored.
            var locations = LoadSavedData();

            if (locations == null)
            {
                locations = LoadFromTextAsset<Data.ArrayOfLocations>(LocationAssetName);
            }

            string locationsXmlString = GetSavedLevelsXmlString();
            // When nothing was stored yet, the default data is serialized and saved, so later
            // loads read the stored copy.
            if (locations != null && string.IsNullOrEmpty(locationsXmlString))
            {
                var xmlLocations = XmlUtillity.ToXmlString<Data.ArrayOfLocations>(locations);
                SaveLevelsData(xmlLocations);
            }
            return ArrangeLevelsByLocations(locations);
        }

        private Dictionary<string, List<Level>> ArrangeLevelsByLocations(ArrayOfLocations locations)
        {
            if (locations == null) return null;
            int setId = 0;
            int cellId = 0;
            var levelsByLocations = new Dictionary<string, List<Level>>();

            // Levels from all locations are counted in one running sequence, so a single screen
            // can mix locations.
            for (int i = 0; i < locations.Locations.Length; i++)
            {
                for (int j = 0; j < locations.Locations[i].Levels.Length; j++)
                {
                    string key = "Set_" + setId;
                    if (!levelsByLocations.ContainsKey(key))
                    {
                        levelsByLocations.Add(key, new List<Level>());
                    }
                    levelsByLocations[key].Add(locations.Locations[i].Levels[j]);
                    cellId++;
                    // With 20 levels, Set_0 and Set_1 get 8 each and Set_2 gets 4. With exactly
                    // 16, no empty Set_2 is created, because a key is added only with its first
                    // level.
                    if (cellId == MaxCellsPerScreen)
                    {
                        cellId = 0;
                        setId++;
                    }
                }
            }
            return levelsByLocations;
        }

        private void SaveLevelsData(string levelsXmlstring)
        {
            // Empty strings are not stored, so a previous save stays in place.
            if (!string.IsNullOrEmpty(levelsXmlstring))
            {
                PlayerPrefs.SetString(LevelsKey, levelsXmlstring);
            }
            else
            {
                Debug.LogWarning("levels string is empty");
            }
        }

        private string GetSavedLevelsXmlString()
        {
            return PlayerPrefs.GetString(LevelsKey, string.Empty);
        }


        public LevelMeta Merge(ArrayOfLocations aol, LevelExtendedInfoList lei)
        {
            return null;
        }



        public LevelMetas LoadSavedLevelMetas() {
            //try load from saved data
            string savedLevelMetasXmlString = PlayerPrefs.GetString(LevelMetasKey, string.Empty);
            // Without a stored string, the default LevelMetas asset is returned but not stored
            // here; Save must be called to keep it.
            return string.IsNullOrEmpty(savedLevelMetasXmlString) ?
                 LoadDefaultLevelMetas() :
                 XmlUtillity.ReadXmlFromString<LevelMetas>(savedLevelMetasXmlString);

        }

        /// <summary>
        /// Groups metas into screens in array order, the same way as locations. Null metas log a
        /// warning and give null.
        /// </summary>
        public Dictionary<string, List<LevelMeta>> BuildLevelTree(LevelMetas metas)
        {
            if (metas == null)
            {
                Debug.LogWarning("Level Metas not found");
                return null;
            }

            List<LevelMeta> levels = Maybe.With(metas, m => m.Metas).ToList();
            
            var metasByLocations = new Dictionary<string, List<LevelMeta>>();
            int setId = 0;
            int cellId = 0;
            for (int i = 0; i < levels.Count; i++)
            {
                string key = "Set_" + setId;
                if (!metasByLocations.ContainsKey(key))
                {
                    metasByLocations.Add(key, new List<LevelMeta>());
                }
                metasByLocations[key].Add(levels[i]);
                cellId++;
                if (cellId == MaxCellsPerScreen)
                {
                    cellId = 0;
                    setId++;
                }
            }
            return metasByLocations;
        }

        public LevelMetas LoadDefaultLevelMetas() {
            return LoadFromTextAsset<LevelMetas>(LevelMetasAssetName);
        }

        /// <summary>
        /// Overwrites the stored meta XML with the serialized form of lv.
        /// </summary>
        public void Save(LevelMetas lv)
        {
            var metasString = XmlUtillity.ToXmlString(lv);
            PlayerPrefs.SetString(LevelMetasKey, metasString);
        }

    }

    // merged ArrayOfLocation and LevelExtendedInfo

    [System.Xml.Serialization.XmlType("LevelMeta")]
    public class LevelMeta
    {

        /// <summary>
        /// Each property is written as an XML attribute of a LevelMeta element.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public int Id { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        public int LocationId { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        public int Cost { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        public int Stars { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        public bool Locked { get; set; }

        public override string ToString()
        {
            // Doubled braces print literal braces around the field list.
            return string.Format("LevelMeta {{Id: {0}, LocationId: {1}, Cost: {2}, Stars:{3}, Locked:{4} }}",
                                 Id,
                                 LocationId,
                                 Cost,
                                 Stars,
                                 Locked);
        }
    }



    /// <summary>
    /// The root element LevelMetas holds a Version attribute and repeated LevelMeta elements, the
    /// form read from both PlayerPrefs and the text asset.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute("LevelMetas")]
    [System.Xml.Serialization.XmlRootAttribute("LevelMetas")]
    public class LevelMetas
    {

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Version { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("LevelMeta", typeof(LevelMeta))]
        public LevelMeta[] Metas { get; set; }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("\nLevelMetas: {");
            sb.AppendLine("Version: " + Version + ",");
            foreach (var lvl in Metas)
            {
                sb.AppendLine(lvl.ToString());
            }
            sb.AppendLine("}");
            return sb.ToString();
        }
    }


}
