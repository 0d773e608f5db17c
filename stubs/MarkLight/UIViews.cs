// Stand-in for MarkLight's built-in UI views (UIView, Region, Group, Label, Button, Image,
// InteractableRegion, List, ViewSwitcher, ContentPlaceholder) and its field animator setting.
// Nothing is drawn: the views hold their fields, and List and ViewSwitcher do their real work
// (item copies, one active page).
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace MarkLight.Views
{
    /// <summary>
    /// Marks where the content written inside a view's element goes in the view's template.
    /// </summary>
    public class ContentPlaceholder : View
    {
    }
}

namespace MarkLight.Views.UI
{
    public class UIView : View
    {
        public _Color BackgroundColor;
        public _SpriteAsset BackgroundImage;
        public _ElementMargin Margin;
        public _ElementMargin Offset;
    }

    public class Region : UIView
    {
    }

    public class Group : UIView
    {
    }

    public class InteractableRegion : UIView
    {
    }

    public class Label : UIView
    {
        public _string Text;
    }

    public class Image : UIView
    {
        public _SpriteAsset Sprite;
    }

    public class Button : UIView
    {
        public _string Text;
        public _object Item;
        public _bool IsDisabled;

        internal override bool Interactable
        {
            get { return !IsDisabled.Value; }
        }
    }

    /// <summary>
    /// Shows one copy of its item template (the children of its element) per item of Items, and
    /// builds the copies anew whenever the list changes.
    /// </summary>
    public class List : UIView
    {
        public ObservableList Items;

        internal List<XElement> ItemTemplate = new List<XElement>();
        internal View TemplateOwner;
        private ObservableList _watched;

        internal override void FieldChanged(string field)
        {
            if (field != "Items" || _watched == Items)
            {
                return;
            }
            if (_watched != null)
            {
                _watched.Changed -= Rebuild;
            }
            _watched = Items;
            if (_watched != null)
            {
                _watched.Changed += Rebuild;
            }
            Rebuild();
        }

        private void Rebuild()
        {
            if (this == null || Removed)
            {
                _watched.Changed -= Rebuild;
                return;
            }
            foreach (var child in Children.ToArray())
            {
                Presenter.Remove(child);
            }
            foreach (var item in _watched == null ? new object[0] : _watched.Cast<object>().ToArray())
            {
                foreach (var element in ItemTemplate)
                {
                    Presenter.Spawn(element, this, TemplateOwner, item);
                }
            }
        }
    }

    /// <summary>
    /// Its children are pages, and only the active page's GameObject is active. Nothing animates:
    /// a switch raises the transition actions at once (the Reverse ones too when the new page
    /// comes before the old one).
    /// </summary>
    public class ViewSwitcher : UIView
    {
        public _string StartView;
        public ViewAction TransitionInStarted;
        public ViewAction TransitionInCompleted;
        public ViewAction TransitionOutCompleted;
        public ViewAction TransitionInReverseCompleted;
        public ViewAction TransitionOutReverseCompleted;

        private View _activeView;

        public View ActiveView
        {
            get { return _activeView; }
            set { Show(value, false); }
        }

        public void SwitchTo(int index, bool animate = true)
        {
            if (index < 0 || index >= Children.Count)
            {
                Debug.LogWarning(Id + " has no page " + index);
                return;
            }
            Show(Children[index], true);
        }

        public void SwitchTo(string id, bool animate = true)
        {
            var page = Children.FirstOrDefault(child => child.Id == id);
            if (page == null)
            {
                Debug.LogWarning(Id + " has no page " + id);
                return;
            }
            Show(page, true);
        }

        internal override void Built()
        {
            var start = Children.FirstOrDefault(child => child.Id == StartView.Value) ?? Children.FirstOrDefault();
            foreach (var page in Children)
            {
                page.IsActive.Value = page == start;
            }
            _activeView = start;
        }

        private void Show(View page, bool raise)
        {
            var old = _activeView;
            if (page == old)
            {
                return;
            }
            var reverse = old != null && Children.IndexOf(page) < Children.IndexOf(old);
            _activeView = page;
            if (raise)
            {
                TransitionInStarted.Trigger();
            }
            if (old != null)
            {
                old.IsActive.Value = false;
            }
            page.IsActive.Value = true;
            if (raise)
            {
                TransitionOutCompleted.Trigger();
                TransitionInCompleted.Trigger();
                if (reverse)
                {
                    TransitionOutReverseCompleted.Trigger();
                    TransitionInReverseCompleted.Trigger();
                }
            }
        }
    }
}

namespace MarkLight.Animation
{
    /// <summary>
    /// Field animations run on unscaled time while UseUnscaleDeltaTime is set (nothing animates
    /// here, the setting is only kept).
    /// </summary>
    public static class ViewFieldAnimator
    {
        public static bool UseUnscaleDeltaTime;
    }
}
