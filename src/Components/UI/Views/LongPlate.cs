/*
 * Extends Plate with a second icon image, whose sprite and colour are bound through Icon2 and
 * IconColor2, plus a group-active flag.
 */
using MarkLight;
using UnityEngine;

namespace Components.UI.Views
{
    public class LongPlate : Plate
    {
        public _bool IsGroupAcive;

        public MarkLight.Views.UI.Image IconImage2;

        [MarkLight.MapTo("IconImage2.BackgroundImage")]
        public _SpriteAsset Icon2;

        [MarkLight.MapTo("IconImage2.BackgroundColor")]
        public _Color IconColor2;
    }
}
