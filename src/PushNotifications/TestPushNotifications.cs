/*
 * Test view whose injection runs the manager's Init, building the catalogue and requesting a
 * device token. CancelNotify drops one queued BuildingConstructed entry for a fixed building name.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

public class TestPushNotifications : View
{
    private const string BuildingName = "Some beautiful Building";

    [Inject]
    public PushNotificationsManager jPushNotificationsManager { get; set; }
    
    [PostConstruct]
    public void PostConstruct()
    {
        Debug.Log("CONSTRUCTED");
        // PostConstruct runs after injection, so the manager is set by this point.
        jPushNotificationsManager.Init();
    }
    
    protected override void Start() {
        base.Start();

        Debug.Log("STARTED");
    }

    public void SendNotify()
    {
    }
    
    public void SendNotifyWithCustomTime() {
        
    }
    
    public void CancelNotify()
    {
        jPushNotificationsManager.CancelLocalNotification(NotificationType.BuildingConstructed, BuildingName, string.Empty);
    }
}
