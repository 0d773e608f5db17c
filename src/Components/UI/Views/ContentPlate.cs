/*
 * Button with extra fields that MapTo forwards to the colour and offset of its PrimaryImage,
 * SecondaryImage and GroupContent children, so layouts can style the plate directly.
 */
namespace Components.UI.Views
 {
		using MarkLight;
		using MarkLight.Views.UI;

		public class ContentPlate : Button
		{
				[MapTo("PrimaryImage.BackgroundColor")]
				public _Color PrimaryColor;
				[MapTo("SecondaryImage.BackgroundColor")]
				public _Color SecondaryColor;
				[MapTo("PrimaryImage.Offset")]
				public _ElementMargin PrimaryColorOffset;
				[MapTo("SecondaryImage.Offset")]
				public _ElementMargin SecondaryColorOffset;
				[MapTo("GroupContent.Offset")]
				public _ElementMargin GroupOffset;
		}
 }
