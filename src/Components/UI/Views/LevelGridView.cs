/*
 * Fills a grid of LevelItemView children with level data that StoryMode delivers for this grid's
 * ContentTag. Each item is labelled, registered with the sending StoryGameView and given its
 * locked, open, price, star and buying state.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Components;
using Components.Helpers;
using MarkLight;
using MarkLight.Views.UI;

namespace Components.UI.Views
{
    public class LevelGridView : UIView
    {
        #region Properties
        public _ElementSize ItemHeight;
        public _ElementSize ItemWidth;
        public _ElementSize RowSpacing;
        public _ElementSize ColumnSpacing;

        public _string ContentTag;
        public _int StartIndex;

        private int _index;
        #endregion
        List<LevelMeta> _levels;

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Outside play mode no data is requested, so the editor shows the grid's plain layout.
            if (!UnityEngine.Application.isPlaying)
            {
                return;
            }

            StoryMode.DeliverSet(ContentTag.Value, (List<LevelMeta> list, int index, StoryGameView sender) =>
            {
                _levels = list;
                _index = index;
                var startIndex = StartIndex.Value;
                
                this.ForEachChild<LevelItemView>(x =>
                {
                    // Labels count up from StartIndex in child order. With StartIndex 1 the
                    // children read 1, 2, 3 whatever their Index values are.
                    x.Text.Value = (startIndex++).ToString();
                    if (_levels != null)
                    {
                        sender.LevelViews.Add(x);
                        // Each child picks its level by its own Index; children whose Index falls
                        // past the end of the list are hidden.
                        if (x.Index.Value < _levels.Count)
                        {
                            x.Level = _levels[x.Index.Value];
                            x.IsLocked.Value = x.Level.Locked;
                            x.Price.Value = x.Level.Cost;
                            if (!x.Level.Locked)
                            {
                                x.SetOpen();
                                x.SetStars(x.Level.Stars);
                            }

                            // The level whose Id equals the delivered index is shown as
                            // purchasable, overriding any open state set just above.
                            if (x.Level.Id == _index)
                            {
                                x.SetLevelForBuying();
                            }
                        }
                        else
                        {
                            x.IsActive.Value = false;
                        }
                    }
                    

                });
            });
           
        }
    }
}
