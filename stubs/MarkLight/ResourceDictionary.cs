// Stand-in for MarkLight's ResourceDictionary: values that templates bind as "{@Dictionary.Key}",
// one per configuration (language), read from the dictionary files among the view templates:
// <ResourceDictionary Id="Dictionary"><ResourceGroup Key="Key"><Resource Key="configuration"
// Value="text"/>...</ResourceGroup>...</ResourceDictionary>. The first Resource of a group is used
// for a configuration it lacks.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace MarkLight
{
    public static class ResourceDictionary
    {
        private static Dictionary<string, Dictionary<string, string>> _values;

        internal static string Configuration { get; private set; }

        public static void SetConfiguration(string configuration)
        {
            Configuration = configuration;
        }

        /// <summary>
        /// Re-reads every "{@...}" binding of the live views with the current configuration.
        /// </summary>
        public static void NotifyObservers()
        {
            foreach (var presenter in Object.FindObjectsOfType<ViewPresenter>())
            {
                presenter.SyncBindings(true);
            }
        }

        internal static string GetValue(string dictionary, string key)
        {
            Dictionary<string, string> values;
            if (!Load().TryGetValue(dictionary + "." + key, out values))
            {
                Debug.LogWarning("No resource " + dictionary + "." + key);
                return null;
            }
            string value;
            return values.TryGetValue(Configuration ?? string.Empty, out value) ? value : values[string.Empty];
        }

        private static Dictionary<string, Dictionary<string, string>> Load()
        {
            if (_values != null)
            {
                return _values;
            }
            _values = new Dictionary<string, Dictionary<string, string>>();
            var files = Directory.Exists(ViewPresenter.ViewsFolder) ? Directory.GetFiles(ViewPresenter.ViewsFolder, "*.xml") : new string[0];
            foreach (var root in files.Select(file => XDocument.Load(file).Root).Where(root => root.Name.LocalName == "ResourceDictionary"))
            {
                foreach (var group in root.Elements("ResourceGroup"))
                {
                    var resources = group.Elements("Resource").ToList();
                    var values = resources.ToDictionary(r => (string)r.Attribute("Key"), r => (string)r.Attribute("Value"));
                    values[string.Empty] = (string)resources.First().Attribute("Value");
                    _values[(string)root.Attribute("Id") + "." + (string)group.Attribute("Key")] = values;
                }
            }
            return _values;
        }
    }
}
