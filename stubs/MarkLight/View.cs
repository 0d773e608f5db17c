// Stand-in for MarkLight's View: the base of every view, a MonoBehaviour on its own GameObject
// that ViewPresenter builds from the XML templates. Holds the Id, IsActive, states, the
// Click/MouseDown/MouseUp actions and the layout children.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;

namespace MarkLight
{
    public class View : MonoBehaviour
    {
        public string Id = string.Empty;
        public _bool IsActive;
        public ViewAction Click;
        public ViewAction MouseDown;
        public ViewAction MouseUp;

        internal ViewPresenter Presenter;
        internal View Parent;
        internal View Owner;
        internal bool Held;
        internal bool Initialized;
        internal bool Removed;
        internal readonly List<View> Children = new List<View>();
        internal readonly Dictionary<string, List<Action>> StateSetters = new Dictionary<string, List<Action>>();

        /// <summary>
        /// Called once after the whole tree is built and enabled, a parent before its children.
        /// </summary>
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Applies the template's values for that state (attributes written "State-Field").
        /// </summary>
        public void SetState(string state)
        {
            List<Action> setters;
            if (StateSetters.TryGetValue(state, out setters))
            {
                setters.ForEach(setter => setter());
            }
        }

        public void SetValue<T>(Expression<Func<T>> field, T value)
        {
            SetValue(((MemberExpression)field.Body).Member.Name, value);
        }

        /// <summary>
        /// Sets the named field of this view and brings every binding up to date.
        /// </summary>
        public void SetValue(string field, object value)
        {
            var info = ViewPresenter.FindField(GetType(), field);
            if (info == null)
            {
                Debug.LogWarning(GetType().Name + " has no field " + field);
                return;
            }
            ViewPresenter.SetField(this, info, value);
            if (Presenter != null)
            {
                Presenter.SyncBindings(false);
            }
        }

        /// <summary>
        /// Runs action on every descendant of type T (only the direct children unless recursive).
        /// </summary>
        public void ForEachChild<T>(Action<T> action, bool recursive = true) where T : View
        {
            foreach (var child in Children.ToArray())
            {
                if (child is T)
                {
                    action((T)child);
                }
                if (recursive)
                {
                    child.ForEachChild(action);
                }
            }
        }

        public void SimulateClick()
        {
            Raise(Click);
        }

        public void SimulateMouseDown()
        {
            Raise(MouseDown);
        }

        public void SimulateMouseUp()
        {
            Raise(MouseUp);
        }

        internal virtual bool Interactable
        {
            get { return true; }
        }

        /// <summary>
        /// Hook after a template or binding set one of this view's fields.
        /// </summary>
        internal virtual void FieldChanged(string field)
        {
        }

        /// <summary>
        /// Hook after the view, its template and its content are built.
        /// </summary>
        internal virtual void Built()
        {
        }

        internal void ApplyActive()
        {
            if (!Held && this != null)
            {
                gameObject.SetActive(IsActive.Value);
            }
        }

        internal IEnumerable<View> Descendants()
        {
            return Children.ToArray().SelectMany(child => new[] { child }.Concat(child.Descendants()));
        }

        private void Raise(ViewAction action)
        {
            // As the engine's input does, a handler's exception is logged and the tap goes on.
            if (Interactable)
            {
                try
                {
                    action.Trigger();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
