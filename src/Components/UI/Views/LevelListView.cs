/*
 * List view for a location's levels. On Initialize it asks the event hub ("DeliverSets") for the
 * level set of its Group, Group 1 being Set_0, and fills Levels with the answer. Static
 * XmlSerializer helpers turn objects into XML text and read them back from a string, a file path
 * or a TextAsset, and StartLevel forwards a button press to the LeverStartLoad event, which hands
 * the button's Level on to the hub as EventTypes.LevelClicked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using MarkLight;
using MarkLight.Views.UI;
using UnityEngine;

namespace Components.UI.Views
{
    public class LevelListView : UIView
    {
        public int Group = 1;
        public string Name = "It's not for your eye!";

        public ObservableList<Data.Level> Levels;
        public Data.Location Location;

        /// <summary>
        /// Initialized with the handler that publishes the clicked button's Level, so StartLevel
        /// can raise it when nothing else is subscribed.
        /// </summary>
        public event Action<Button> LeverStartLoad = button =>
        {
            NEvents.EventHub.Current.Publish(EventTypes.LevelClicked, button.Item.Value as Data.Level);
        };

        public override void Initialize()
        {
            base.Initialize();
            if (Location != null)
            {
                UnityEngine.Debug.Log(Location.Key);
            }
            PopulateList();
        }

        /// <summary>
        /// Produces the XmlSerializer form of T's public members; ReadFromXml accepts the text this
        /// returns.
        /// </summary>
        public static string XmlToString<T>(T t)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, t);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Opens path as a file; a missing file, or XML that does not match T, throws.
        /// </summary>
        public static T LoadXml<T>(string path)
        {
            using (StreamReader sr = new StreamReader(path))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(sr);
            }
        }

        public static T ReadFromXml<T>(string xml)
        {
            using (StringReader sr = new StringReader(xml))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(sr);
            }
        }

        public static T ReadXmlToTextAsset<T>(TextAsset asset)
        {
            using (StringReader sr = new StringReader(asset.text))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(sr);
            }
        }

        void GetLevelsByGroup(int group)
        {
            NEvents.EventHub.Current.Publish<string, Action<List<Data.Level>>>("DeliverSets", "Set_" + (group - 1),
                levels => levels.ForEach(level => Levels.Add(level)));
        }

        void PopulateList()
        {
            Levels = new ObservableList<Data.Level>();
            GetLevelsByGroup(Group);
        }

        public void StartLevel(Button button)
        {
            LeverStartLoad(button);
        }
    }

}
