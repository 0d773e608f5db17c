/*
 * A button built from three images (primary, secondary and icon) that exposes their colors,
 * offsets, icon sprite and icon margin as fields. Each MapTo binds its field to the named image
 * property, so setting PrimaryColor sets PrimaryImage's background color.
 */
using System.Xml.Schema;
using MarkLight;
using MarkLight.Views.UI;

namespace Components.UI.Views
{
    public class Plate : Button
    {
        
        public Image PrimaryImage;
        public Image SecondaryImage;
        public Image IconImage;
       
        [MapTo("PrimaryImage.BackgroundColor")]
        public _Color PrimaryColor;

        [MapTo("SecondaryImage.BackgroundColor")]
        public _Color SecondaryColor;

        [MapTo("IconImage.BackgroundColor")]
        public _Color IconColor;
        [MapTo("IconImage.BackgroundImage")]
        public _SpriteAsset Icon;

        [MapTo("IconImage.Offset")]
        public _ElementMargin IconOffset;

        [MapTo("SecondaryImage.Offset")]
        public _ElementMargin SecondaryColorOffset;

        [MapTo("PrimaryImage.Offset")]
        public _ElementMargin PrimaryColorOffset;

        [MapTo("IconImage.Margin")]
        public _ElementMargin IconMargin;
    }
    


}
