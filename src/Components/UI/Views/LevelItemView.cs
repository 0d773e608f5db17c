/*
 * Represents one level button. Level holds its data, and the bound flags IsLocked, IsOpen and
 * IsOpenForMoneyState select a locked, open or purchasable look, set by the state methods below.
 * While enabled it listens to StoryMode's OnLevelButtonViewChange and switches to purchasable or
 * open when its level is offered or bought.
 */
using System;
using Components.Helpers;
using Data;
using MarkLight;
using MarkLight.Views.UI;
using UnityEngine;

namespace Components.UI.Views
{
    public class LevelItemView : UIView
    {
        #region Properties

        public LevelMeta Level { get; set; }

        public _string Text;
        public _int Index;
        public _bool IsLocked;
        public _bool IsOpen;
        public _bool IsStarsShown;
        public _bool IsOpenForMoneyState;

        public _int Price;
        public Image Stars;
        #endregion

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }

        public void HandleClick(Button button)
        {
            StoryMode.CkickLevelButton(this);
        }

        /// <summary>
        /// Stores the count on Level, which must already be assigned, and picks the star image
        /// state. Counts outside 0 to 3, such as 4 or -1, are still stored but shown as "Zero".
        /// </summary>
        public void SetStars(int stars)
        {
            Level.Stars = stars;
            if (stars == 0)
            {
                Stars.SetState("Zero");
            }
            else if (stars == 1)
            {
                Stars.SetState("One");
            }
            else if (stars == 2)
            {
                Stars.SetState("Two");
            }
            else if (stars == 3)
            {
                Stars.SetState("Three");
            }
            else
            {
                Stars.SetState("Zero");
            }
           
        }

        /// <summary>
        /// Sets the same flags as SetLevelForBuying: unlocked and shown for purchase, but not open.
        /// </summary>
        public void OpenNextLevel()
        {
            IsLocked.Value = false;
            IsOpenForMoneyState.Value = true;
            IsOpen.Value = false;
        }

        /// <summary>
        /// Unlike SetLevelOpen, leaves the star image unchanged; LevelGridView calls SetStars right
        /// after.
        /// </summary>
        public void SetOpen()
        {
            IsOpen.Value = true;
            IsOpenForMoneyState.Value = false;
            IsLocked.Value = false;
            Level.Locked = false;
        }

        /// <summary>
        /// Resets the star count on Level to 0 and shows the item as open.
        /// </summary>
        public void BuyLevel()
        {
            IsOpenForMoneyState.Value = false;
            IsOpen.Value = true;
            SetStars(0);
        }

        private void OnEnable()
        {
            // Subscribed only while enabled, so disabled items do not react to level changes.
            StoryMode.OnLevelButtonViewChange += SetLevelButtonAppearance;
        }

        private void OnDisable()
        {
            StoryMode.OnLevelButtonViewChange -= SetLevelButtonAppearance;
        }

        /// <summary>
        /// For the matching level it first switches to purchasable; if the level was bought, the
        /// flags just set pass the check, so it then opens. Level must already be assigned when the
        /// event fires.
        /// </summary>
        private void SetLevelButtonAppearance(int index, bool bought)
        {
            if (index == Level.Id)
            {
                SetLevelForBuying();
            }
            if (bought)
            {
                if (index == Level.Id)
                {
                    if (!IsLocked.Value && IsOpenForMoneyState.Value)
                    {
                        SetLevelOpen();
                    }
                }
            }
        }

        public void SetLevelOpen()
        {
            IsOpen.Value = true;
            IsOpenForMoneyState.Value = false;
            IsLocked.Value = false;
            SetStars(Level.Stars);
            Level.Locked = false;
        }

        public void SetLevelForBuying()
        {
            IsOpen.Value = false;
            IsLocked.Value = false;
            IsOpenForMoneyState.Value = true;
        }

        public void SetLevelLocked()
        {
            IsLocked.Value = true;
            IsOpen.Value = false;
            IsOpenForMoneyState.Value = false;
        }
    }
}
