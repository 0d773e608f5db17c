/*
 * UI view that holds two colour fields and has no behaviour of its own.
 */
namespace Components.UI.Views {
using MarkLight;
using MarkLight.Views.UI;
 public class CustomPlate : UIView
 {
		public _Color PrimaryColor;
		public _Color SecondaryColor;
 }
}
