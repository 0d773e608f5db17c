/*
 * A UI view whose AcceptTrigger and DenyTrigger methods fire the OnAccepted and OnDenied actions,
 * so markup can react to the user's choice.
 */
using Components;
using MarkLight;
using MarkLight.Views;
using MarkLight.Views.UI;
using UnityEngine;

namespace Assets.Scripts.Components.UI.Views
{
    public class OfferView : UIView
    {
        public ContentPlaceholder ContentPlaceholder;

        public ViewAction OnAccepted;

        public ViewAction OnDenied;

        public void AcceptTrigger()
        {
            OnAccepted.Trigger();
        }

        public void DenyTrigger()
        {
            OnDenied.Trigger();
        }
    }
}
