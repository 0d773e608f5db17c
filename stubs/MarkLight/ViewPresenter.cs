// Stand-in for MarkLight's ViewPresenter: builds the main view named by MainView from the XML
// templates in <AppContext.BaseDirectory>/Assets/Views (<Type>.xml, root element = the view type,
// children = its content), wires ids, fields, bindings and actions, initializes the tree and keeps
// the bindings current each frame. Also the host's way into the live views (FindView, Switchers).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using MarkLight.Views;
using MarkLight.Views.UI;
using UnityEngine;

namespace MarkLight
{
    /// <summary>
    /// Builds the main view tree at runtime from XML templates read out of the Views folder under
    /// the application base directory, then keeps its bindings current once per frame in
    /// LateUpdate. Create makes each view's GameObject under its parent, fills its null observable
    /// fields and actions, and points the owner's field named like the Id at the new view. It then
    /// applies the type's template, the MapTo links and finally the element's own attributes and
    /// content, so an element's plain values land after the template's. Spawn holds the new
    /// GameObject inactive during all this, then activates it, runs Initialize parent-first once
    /// per view and syncs the bindings. Types and templates are cached in static dictionaries
    /// shared by every presenter, and FindView and Switchers search each presenter's root view and
    /// its descendants.
    /// </summary>
    public class ViewPresenter : MonoBehaviour
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();
        private static readonly Dictionary<string, XElement> Templates = new Dictionary<string, XElement>();

        /// <summary>
        /// Type name of the main view, built in Start (or by an earlier Build call).
        /// </summary>
        public string MainView;

        private readonly List<Binding> _bindings = new List<Binding>();
        private int _syncDepth;

        public View RootView { get; private set; }

        /// <summary>
        /// The language the views show: the resource dictionary's configuration, "en" until one is
        /// set.
        /// </summary>
        public string DefaultLanguage
        {
            get { return ResourceDictionary.Configuration ?? "en"; }
        }

        internal static string ViewsFolder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Assets", "Views"); }
        }

        /// <summary>
        /// The Nth (from 0) view with that Id that is active in the hierarchy, across all presenters.
        /// </summary>
        public static View FindView(string id, int n = 0)
        {
            return AllViews().Where(view => view.Id == id && view.gameObject.activeInHierarchy).Skip(n).FirstOrDefault();
        }

        public static IEnumerable<ViewSwitcher> Switchers()
        {
            return AllViews().OfType<ViewSwitcher>();
        }

        /// <summary>
        /// Builds the main view now; Start does it otherwise. Does nothing once built.
        /// </summary>
        public void Build()
        {
            if (RootView != null || string.IsNullOrEmpty(MainView))
            {
                return;
            }
            var type = FindType(MainView);
            if (type == null)
            {
                Debug.LogError("No view type " + MainView);
                return;
            }
            RootView = Spawn(type, null, null, null, null);
        }

        private void Start()
        {
            Build();
        }

        private void LateUpdate()
        {
            SyncBindings(false);
        }

        internal static IEnumerable<View> AllViews()
        {
            foreach (var presenter in FindObjectsOfType<ViewPresenter>())
            {
                if (presenter.RootView != null && !presenter.RootView.Removed)
                {
                    yield return presenter.RootView;
                    foreach (var view in presenter.RootView.Descendants())
                    {
                        yield return view;
                    }
                }
            }
        }

        /// <summary>
        /// Brings the bindings up to date: those whose source changed, or only and all the
        /// resource ones.
        /// </summary>
        internal void SyncBindings(bool resources)
        {
            _syncDepth++;
            for (int i = 0; i < _bindings.Count; i++)
            {
                if (_bindings[i].Resource == resources)
                {
                    _bindings[i].Sync(resources);
                }
            }
            if (--_syncDepth == 0)
            {
                _bindings.RemoveAll(binding => binding.Dead);
            }
        }

        internal View Spawn(XElement element, View parent, View owner, object item)
        {
            var type = FindType(element.Name.LocalName);
            if (type == null)
            {
                Debug.LogError("No view type " + element.Name.LocalName);
                return null;
            }
            return Spawn(type, element, parent, owner, item);
        }

        /// <summary>
        /// Builds a view with its template and content while its GameObject is held inactive, then
        /// enables it and initializes the new views.
        /// </summary>
        private View Spawn(Type type, XElement element, View parent, View owner, object item)
        {
            var view = Create(type, element, parent, owner, item, true);
            view.Held = false;
            view.ApplyActive();
            Initialize(view);
            SyncBindings(false);
            return view;
        }

        private static void Initialize(View view)
        {
            if (!view.Initialized)
            {
                view.Initialized = true;
                try
                {
                    view.Initialize();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            foreach (var child in view.Children.ToArray())
            {
                Initialize(child);
            }
        }

        internal void Remove(View view)
        {
            view.Removed = true;
            foreach (var child in view.Descendants())
            {
                child.Removed = true;
            }
            view.Parent.Children.Remove(view);
            view.gameObject.SetActive(false);
            Destroy(view.gameObject);
        }

        private View Create(Type type, XElement element, View parent, View owner, object item, bool hold)
        {
            var id = element == null ? null : (string)element.Attribute("Id");
            var go = new GameObject(string.IsNullOrEmpty(id) ? type.Name : id);
            go.transform.SetParent(parent == null ? transform : parent.transform);
            if (hold)
            {
                go.SetActive(false);
            }
            var view = (View)go.AddComponent(type);
            view.Held = hold;
            view.Presenter = this;
            view.Parent = parent;
            view.Owner = owner;
            view.Id = id ?? string.Empty;
            if (parent != null)
            {
                parent.Children.Add(view);
            }
            foreach (var field in AllFields(type))
            {
                if ((typeof(ViewField).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(ViewAction))
                    && field.GetValue(view) == null)
                {
                    field.SetValue(view, Activator.CreateInstance(field.FieldType));
                }
                if (field.FieldType == typeof(ViewAction))
                {
                    ((ViewAction)field.GetValue(view)).Sender = view;
                }
            }
            view.IsActive.Value = true;
            view.IsActive.Changed += view.ApplyActive;
            var button = view as Button;
            if (button != null && item != null)
            {
                button.Item.Value = item;
            }
            if (owner != null && !string.IsNullOrEmpty(id))
            {
                var slot = FindField(owner.GetType(), id);
                if (slot != null && slot.FieldType.IsInstanceOfType(view))
                {
                    slot.SetValue(owner, view);
                }
            }

            var template = FindTemplate(type);
            if (template != null)
            {
                ApplyAttributes(view, template, view, item);
                foreach (var child in template.Elements())
                {
                    CreateChild(child, view, view, item);
                }
            }
            foreach (var field in AllFields(type))
            {
                var mapTo = field.GetCustomAttribute<MapToAttribute>();
                if (mapTo != null)
                {
                    MapField(view, field, mapTo.Path);
                }
            }
            if (element != null)
            {
                ApplyAttributes(view, element, owner, item);
                var list = view as List;
                if (list != null)
                {
                    list.ItemTemplate = element.Elements().ToList();
                    list.TemplateOwner = owner;
                }
                else
                {
                    var content = view.Descendants().FirstOrDefault(d => d is ContentPlaceholder && d.Owner == view) ?? view;
                    foreach (var child in element.Elements())
                    {
                        CreateChild(child, content, owner, item);
                    }
                }
            }
            view.Built();
            return view;
        }

        private void CreateChild(XElement element, View parent, View owner, object item)
        {
            var type = FindType(element.Name.LocalName);
            if (type == null)
            {
                Debug.LogError("No view type " + element.Name.LocalName);
                return;
            }
            Create(type, element, parent, owner, item, false);
        }

        /// <summary>
        /// Makes the view's field the very field "ChildId.Field" of a view in its template.
        /// </summary>
        private static void MapField(View view, FieldInfo field, string path)
        {
            var parts = path.Split('.');
            var child = view.Descendants().FirstOrDefault(d => d.Owner == view && d.Id == parts[0]);
            var target = child == null ? null : FindField(child.GetType(), parts[1]);
            if (target == null || !field.FieldType.IsAssignableFrom(target.FieldType))
            {
                Debug.LogWarning(view.GetType().Name + "." + field.Name + ": no " + path + " to map to");
                return;
            }
            field.SetValue(view, target.GetValue(child));
        }

        private void ApplyAttributes(View view, XElement element, View owner, object item)
        {
            foreach (var attribute in element.Attributes())
            {
                var name = attribute.Name.LocalName;
                if (name == "Id")
                {
                    continue;
                }
                var dash = name.IndexOf('-');
                var fieldName = dash < 0 ? name : name.Substring(dash + 1);
                var field = FindField(view.GetType(), fieldName);
                if (field == null)
                {
                    Debug.LogWarning(view.GetType().Name + " has no field " + fieldName);
                    continue;
                }
                var text = attribute.Value;
                if (dash >= 0)
                {
                    var state = name.Substring(0, dash);
                    if (!view.StateSetters.ContainsKey(state))
                    {
                        view.StateSetters[state] = new List<Action>();
                    }
                    view.StateSetters[state].Add(() => SetField(view, field, text));
                }
                else if (field.FieldType == typeof(ViewAction))
                {
                    BindAction(view, (ViewAction)field.GetValue(view), owner, text);
                }
                else if (text.StartsWith("{") && text.EndsWith("}"))
                {
                    var binding = new Binding(view, field, owner, item, text.Substring(1, text.Length - 2));
                    _bindings.Add(binding);
                    binding.Sync(true);
                }
                else
                {
                    SetField(view, field, text);
                }
            }
        }

        private static void BindAction(View view, ViewAction action, View owner, string methodName)
        {
            for (var type = owner == null ? null : owner.GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethods(Members).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == 1
                        && m.GetParameters()[0].ParameterType.IsInstanceOfType(view))
                    ?? type.GetMethods(Members).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == 0);
                if (method != null)
                {
                    action.Add(owner, method);
                    return;
                }
            }
            Debug.LogWarning((owner == null ? "-" : owner.GetType().Name) + " has no method " + methodName);
        }

        /// <summary>
        /// Sets a view field (an observable's Value or a plain field) from a value converted to
        /// the field's type.
        /// </summary>
        internal static void SetField(View view, FieldInfo field, object value)
        {
            var observable = field.GetValue(view) as ViewField;
            if (observable != null)
            {
                observable.ObjectValue = Binding.ConvertTo(value, observable.ValueType);
            }
            else
            {
                field.SetValue(view, Binding.ConvertTo(value, field.FieldType));
            }
            view.FieldChanged(field.Name);
        }

        internal static FieldInfo FindField(Type type, string name)
        {
            return AllFields(type).FirstOrDefault(field => field.Name == name);
        }

        internal static MemberInfo FindMember(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                var member = (MemberInfo)type.GetField(name, Members) ?? type.GetProperty(name, Members);
                if (member != null)
                {
                    return member;
                }
            }
            return null;
        }

        /// <summary>
        /// The fields a template can reach: all of the game's, the public ones of MarkLight's views.
        /// </summary>
        private static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (var field in type.GetFields(Members))
                {
                    if (field.IsPublic || type.Assembly != typeof(View).Assembly)
                    {
                        yield return field;
                    }
                }
            }
        }

        /// <summary>
        /// The template of the type, or of its nearest base type that has one.
        /// </summary>
        private static XElement FindTemplate(Type type)
        {
            for (; type != typeof(View); type = type.BaseType)
            {
                XElement template;
                if (!Templates.TryGetValue(type.Name, out template))
                {
                    var path = Path.Combine(ViewsFolder, type.Name + ".xml");
                    template = File.Exists(path) ? XDocument.Load(path).Root : null;
                    Templates[type.Name] = template;
                }
                if (template != null)
                {
                    return template;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds a view type by simple (or full) name in the loaded assemblies, the game's types
        /// before MarkLight's own.
        /// </summary>
        internal static Type FindType(string name)
        {
            Type type;
            if (Types.TryGetValue(name, out type))
            {
                return type;
            }
            for (int attempt = 0; attempt < 2 && type == null; attempt++)
            {
                if (attempt == 1)
                {
                    try
                    {
                        Assembly.Load("Assembly-CSharp");
                    }
                    catch (IOException)
                    {
                    }
                }
                type = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(assembly => LoadableTypes(assembly))
                    .Where(t => (t.Name == name || t.FullName == name) && typeof(View).IsAssignableFrom(t) && !t.IsAbstract)
                    .OrderBy(t => t.Assembly == typeof(View).Assembly)
                    .FirstOrDefault();
            }
            if (type != null)
            {
                Types[name] = type;
            }
            return type;
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
