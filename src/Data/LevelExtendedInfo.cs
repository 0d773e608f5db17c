/*
 * XML data for per-level cost and stars. LevelExtendedInfo holds the values as attributes, and
 * LevelExtendedInfoList wraps an array of them under a LevelExtendedInfos root. GetDefault loads a
 * TextAsset from Resources and hands it to XmlUtillity.FromTextAsset to build the list, and
 * ToString formats the entries for logs.
 */
using System.Xml.Serialization;

namespace Data
{
    [XmlType("LevelExtendedInfo")]
    public class LevelExtendedInfo
    {
        private int _stars;
        private int _levelId;
        /// <summary>
        /// A level whose XML omits the Cost attribute keeps 100, since XmlSerializer only sets the
        /// attributes it finds.
        /// </summary>
        private int _cost = 100;

        public LevelExtendedInfo()
        {
            
        }

        public LevelExtendedInfo(int stars,int cost,int levelId)
        {
            _stars = stars;
            _cost = cost;
            _levelId = levelId;
        }

        [XmlAttribute]
        public int Stars
        {
            get { return _stars; }
            set { _stars = value; }
        }

        [XmlAttribute]
        public int Cost
        {
            get { return _cost; }
            set { _cost = value; }
        }

        [XmlAttribute]
        public int LevelId
        {
            get { return _levelId; }
            set { _levelId = value; }
        }


        public override string ToString()
        {
            // Doubled braces print literal braces; for example, level 3 with cost 100 and stars 2
            // gives {level_id:3, cost: 100 , stars:2 }.
            return string.Format("{{level_id:{0}, cost: {1} , stars:{2} }}", LevelId, Cost, Stars);
        }
    }

    [XmlRoot("LevelExtendedInfos")]
    public class LevelExtendedInfoList 
    {
        private LevelExtendedInfo[] _levelExtendedInfos = null;
        
        public LevelExtendedInfoList(){}

        public LevelExtendedInfoList(LevelExtendedInfo[] levelExtendedInfos)
        {
            _levelExtendedInfos = levelExtendedInfos;
        }

        public static LevelExtendedInfoList GetDefault()
        {
            // Loads the resource named LevelExtendedInfos; the overload below takes any resource
            // name.
            var textAsset = UnityEngine.Resources.Load<UnityEngine.TextAsset>("LevelExtendedInfos");
            return Utils.XmlUtillity.FromTextAsset<LevelExtendedInfoList>(textAsset);
        }

        /// <summary>
        /// Gets the default from textAsset with a specified name
        /// </summary>
        /// <param name="assetName">Name of the asset.</param>
        public static LevelExtendedInfoList GetDefault(string assetName)
        {
            var textAsset = UnityEngine.Resources.Load<UnityEngine.TextAsset>(assetName);
            return Utils.XmlUtillity.FromTextAsset<LevelExtendedInfoList>(textAsset);
        }

        [XmlElement("LevelExtendedInfo", typeof(LevelExtendedInfo))]
        public LevelExtendedInfo[] LevelExtendedInfos
        {
            get { return _levelExtendedInfos; }
            set { _levelExtendedInfos = value; }
        }

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(string.Empty);
            sb.Append("{");
            // Each entry goes on its own line, so the closing brace follows the last line break. A
            // list without entries prints just the braces.
            foreach (LevelExtendedInfo levelExtendedInfo in this.LevelExtendedInfos ?? new LevelExtendedInfo[0])
            {
                sb.AppendLine(levelExtendedInfo.ToString());
            }
            sb.Append("}");
            return sb.ToString();
        }
    }
}
