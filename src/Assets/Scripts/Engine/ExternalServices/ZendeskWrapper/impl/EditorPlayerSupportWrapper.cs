using UnityEngine;

namespace Assets.Scripts.Engine.ExternalServices.Model.api
{
    /// <summary>
    /// The player support (FAQ and conversations with the support) of a platform without the support SDK (the
    /// editor): the requests are logged; no support message ever arrives.
    /// </summary>
    public class EditorPlayerSupportWrapper : IPlayerSupportWrapper
    {
#pragma warning disable 67
        public event DidReceiveNotification NotificationReceived;
#pragma warning restore 67

        public void ShowFAQs()
        {
            Debug.Log("PlayerSupport: FAQs");
        }

        public void ShowConversation()
        {
            Debug.Log("PlayerSupport: conversation");
        }

        public void ShowFAQSection()
        {
            Debug.Log("PlayerSupport: FAQ section");
        }

        public void ShowFAQ()
        {
            Debug.Log("PlayerSupport: FAQ");
        }
    }
}
