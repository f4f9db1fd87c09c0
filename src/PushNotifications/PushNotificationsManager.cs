/*
 * Queues local push notifications raised by game signals and hands them to a platform controller
 * when the app pauses. Init builds a fixed catalogue of notification templates in code, queues the
 * independent ones and asks Android to register the device. Signal handlers add entries to the
 * queue, or remove them by matching the type and both message parameters. On pause, past entries
 * are pruned and the earliest entry of each type goes to the controller. On resume, every queued
 * entry is cancelled in the controller but kept, so the next pause sends the same entries again.
 */
using UnityEngine;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using System.Collections.Generic;
using System;
using System.Linq;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Serializers;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Settings.GameSettings.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;

public class PushNotificationsManager
{
    private string _pushNotificationsToken;

    /// <summary>
    /// Delay passed to SetTimeout when PostConstruct schedules the prune of stale entries.
    /// </summary>
    private const float FlushFrequency = 5f;

    public string PushNotificationsToken
    {
        get { return _pushNotificationsToken; }
        // Every assignment, even of an unchanged value, is forwarded straight to the server
        // communicator.
        set
        {
            _pushNotificationsToken = value;
            jServerCommunicator.SendPushNotificationsToken(_pushNotificationsToken);
        }
    }

    /// <summary>
    /// Tint given to the debug logger for this class's informational messages.
    /// </summary>
    private readonly Color DebugColor = new Color(0.1f, 0.6f, 1f);

    /// <summary>
    /// Catalogue of templates, filled once by Init. Lookups by type take the first match, and
    /// SendLocalNotification and FlushNotification write into these shared entries.
    /// </summary>
    private readonly List<BalanceNotification> _allNotifications = new List<BalanceNotification>();

    /// <summary>
    /// Pending entries, which the handlers add to and remove from. The field is not readonly
    /// because FlushNotifications replaces it with a sorted copy.
    /// </summary>
    private List<NotificationToSend> _notificationsToSend = new List<NotificationToSend>();

    [Inject]
    public Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api.IDebug Debug { get; set; }

    [Inject]
    public IServerCommunicator jServerCommunicator { get; set; }

    [Inject]
    public IBuildSettings jBuildSettings { get; set; }

    [Inject]
    public IStringSerializer jStringSerializer { get; set; }

    [Inject]
    public Assets.LanraRa.UtilitesEngine.ITimerManager jTimerManager { get; set; }

    [Inject]
    public Assets.LanraRa.Utilities.DataManager.Models.api.ILocalDataManager jLocalDataManager { get; set; }

    [Inject]
    public Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api.IProductsData jProductsData { get; set; }

    [Inject]
    public IGameSettings jGameSettings { get; set; }

    [Inject]
    public SignalPushBuildingStarted jSignalPushBuildingStarted { get; set; }

    [Inject]
    public SignalPushBuildingFinished jSignalPushBuildingFinished { get; set; }

    [Inject]
    public SignalPushBuildUpgradeStarted jSignalPushBuildUpgradeStarted { get; set; }

    [Inject]
    public SignalPushBuildUpgradeFinished jSignalPushBuildUpgradeFinished { get; set; }

    [Inject]
    public SignalPushPlantGrowingStarted jSignalPushPlantGrowingStarted { get; set; }

    [Inject]
    public SignalPushPlantGrowingFinished jSignalPushPlantGrowingFinished { get; set; }

    [Inject]
    public SignalPushProductionStarted jSignalPushProductionStarted { get; set; }

    [Inject]
    public SignalPushProductionFinished jSignalPushProductionFinished { get; set; }

    [Inject]
    public SignalPushReadyToTaxCollect jSignalPushReadyToTaxCollect { get; set; }

    /// <summary>
    /// Platform side that receives the flushed notifications and the cancellations by message and
    /// fire time.
    /// </summary>
    [Inject]
    public IPushNotificationsController jPushNotificationsController { get; set; }

    [Inject]
    public AllaVex.GameLogic.GameManager.SignalOnApplicationPause jSignalOnApplicationPause { get; set; }

    /// <summary>
    /// Must be called after injection. PostConstruct only wires the signals and the timer, so until
    /// Init runs the catalogue is empty and every SendLocalNotification logs an error and returns.
    /// </summary>
    public void Init()
    {
        LoadNotificationsFromJson();
    }

    /// <summary>
    /// The order matters. Independent messages must be generated before
    /// SendIndependentNotifications copies GeneratedNotificationMessage into the queued entries,
    /// and the controller is initialised before the device token is requested.
    /// </summary>
    private void InitCallback()
    {
        foreach (var notification in _allNotifications)
        {
            if (notification.Independent)
            {
                // Independent templates get no runtime values, so both parameters are empty
                // strings.
                notification.GenerateNotificationMessage(string.Empty, string.Empty);
            }
        }

        jPushNotificationsController.Init();
        SendIndependentNotifications();
        RequestDeviceToken();
    }

    /// <summary>
    /// Android-only JNI call. It fetches the current Unity activity and calls the static
    /// RegisterDevice on the class named by the bundle id plus .GCMRegistration, passing the
    /// activity and the project id from build settings. Nothing is returned here.
    /// </summary>
    public void RequestDeviceToken()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass jc = new AndroidJavaClass(jBuildSettings.AndroidBundleId + ".GCMRegistration");

        Debug.Log("Call JAVA: " + jBuildSettings.AndroidBundleId + ".GCMRegistration");
        jc.CallStatic("RegisterDevice", currentActivity, jBuildSettings.GoogleCloudMessageProjectID);
    }

    /// <summary>
    /// Builds the catalogue in code rather than parsing any JSON, copies each repeat time into the
    /// default delay, stores the templates and then continues straight into InitCallback.
    /// </summary>
    private void LoadNotificationsFromJson()
    {
        var notificationsList = new NotificationList
        {
            Notifications = new List<BalanceNotification>
                        {
                            new BalanceNotification {
                                // Each template carries a title, message variants and a
                                // RepeatingTime. The RepeatingTime is also copied into the default
                                // delay below, so the one entry with a null RepeatingTime has no
                                // default delay, and requests for it must pass their own time.
                                _type = 1 ,
                                Title = "Construction {0} building is completed",
                                Independent = false,
                                LocalizationKeys = new List<string>
                                                   {
                                                       "Congratulations! The construction of {0} is completed!",
                                                       "The construction of {0} is completed!"
                                                   },
                                RepeatingTime = new NotificationTime(0, 0, 0, 1)
                            },
                            new BalanceNotification {
                                _type = 2 ,
                                Title = "Building {0} upgraded!",
                                Independent = false,
                                LocalizationKeys = new List<string>
                                                   {
                                                       "The improvement of  {0} to the {1} level is completed! The new options are available to you.",
                                                       "The builders have finished the construction of {0} to  the {1} level!",
                                                       "The {0} has been improved! Let`s start producing the goods."
                                                   },
                                RepeatingTime = new NotificationTime(0, 0, 0, 1)
                            },
                            new BalanceNotification {
                                _type = 3 ,
                                Title = "Training queue is empty",
                                Independent = false,
                                LocalizationKeys = new List<string>
                                                   {
                                                       "The citizens are eager to study! There are some vacant places in educational institutions!"
                                                   },
                                RepeatingTime = new NotificationTime(0, 0, 0, 3)
                            },
                            new BalanceNotification{
                                _type = 4 ,
                                Title = "There is a lack of workers",
                                Independent = false,
                                LocalizationKeys = new List<string>
                                                   {
                                                       "There is a lack of workers. Let your citizens study!",
                                                       "No production started at the {0}. There is a lack of workers."
                                                   },
                                RepeatingTime = new NotificationTime(0, 0, 0, 2)
                            },
                            new BalanceNotification {
                                _type = 5 ,
                                Title = "Education finished",
                                Independent = false,
                                LocalizationKeys = new List<string>
                                                   {
                                                       "The new specialists appeared in the city! Provide them with workplaces!",
                                                       "Learning process is completed. Greet the new specialists."
                                                   },
                                RepeatingTime = new NotificationTime(0, 0, 0, 1)
                            },
                            new BalanceNotification {
                                _type = 6 ,
                                Title = "Time to cook",
                                Independent = false,
                                LocalizationKeys = new List<string>
                                                   {
                                                       "Pans and plates are empty, while the guests are hungry! It is time to cook!",
                                                       "Time for dinner, do not let your citizens be hungry."
                                                   },
                                RepeatingTime = new NotificationTime(30, 0, 0, 0)
                            },
                            new BalanceNotification {
                                _type = 7 ,
                                Title = "Food is ready",
                                Independent = false,
                                LocalizationKeys = new List<string>
                                                   {
                                                       "Great! The {0} is ready! Collect a reward!",
                                                       "Citizens like your food. Collect a reward!"
                                                   },
                                RepeatingTime = new NotificationTime(0, 0, 0, 1)
                            },
                            new BalanceNotification {
                                _type = 8 ,
                                Title = "Auction sell",
                                Independent = false,
                                LocalizationKeys = new List<string>
                                                   {
                                                       "Your product  is purchased. Get your profit from a successful deal at auction!"
                                                   },
                                RepeatingTime = new NotificationTime(0, 0, 0, 1)
                            },
                            new BalanceNotification {
                                _type = 9 ,
                                Title = "Auction purchase",
                                Independent = false,
                                LocalizationKeys = new List<string>
                                                   {
                                                       "Our congratulations with a successful deal! Collect your purchase at auction!",
                                                       "You have bought a product at auction, use it as soon as possible."
                                                   } ,
                                RepeatingTime = new NotificationTime(0, 0, 0, 1)
                            },
                            new BalanceNotification {
                                _type = 10 ,
                                Title = "Storage full",
                                Independent = false,
                                LocalizationKeys = new List<string>
                                                   {
                                                       "Your stores are full! It is time to upgrade your construction!",
                                                       "The stores are full of resources to the maximum. You need to sell them!",
                                                       "There is no space left in the stores!"
                                                   },
                                RepeatingTime = new NotificationTime(0, 0, 0, 2)
                            },
                            new BalanceNotification {
                                _type = 11 ,
                                Title = "Friend visit",
                                Independent = false,
                                LocalizationKeys = new List<string>
                                                   {
                                                       "{0} visited your city. Make a return visit to get a bonus."
                                                   } ,
                                RepeatingTime = null
                            },
                            new BalanceNotification {
                                _type = 12 ,
                                Title = "We miss you",
                                Independent = true,
                                LocalizationKeys = new List<string>
                                                   {
                                                       "Mayor, it`s been a long time since the citizens have seen you in the city, they are worry! Allay their concern by visiting the city.",
                                                       "The production power of your city stays inactive.",
                                                       "Chief! It is time to hit the ground running! Our pants must be functional!"
                                                   },
                                RepeatingTime = new NotificationTime(0, 0, 0, 2)
                            },
                            new BalanceNotification {
                                _type = 13 ,
                                Title = "Production {0} is ready!",
                                Independent = false,
                                LocalizationKeys = new List<string>
                                                   {
                                                       "Perfectly! Our {0} is ready and it must be delivered to the store!",
                                                       "{0} is ready! Collect it!",
                                                       "You are really a guru! Everything {0} is ready!"
                                                   },
                                RepeatingTime = new NotificationTime(0, 0, 0, 1)
                            },
                            new BalanceNotification {
                                _type = 14 ,
                                Title = "Harvest {0} is ready!",
                                Independent = false,
                                LocalizationKeys = new List<string>
                                                   {
                                                       "Perfectly! Our harvest {0} is ready, it is time to gather!",
                                                       "Time for harvest! Do not let your  harvest be spoiled!",
                                                   },
                                RepeatingTime = new NotificationTime(0, 0, 0, 1)
                            },
                            new BalanceNotification {
                                _type = 15 ,
                                Title = "Taxes ready",
                                Independent = false,
                                LocalizationKeys = new List<string>
                                                   {
                                                       "It's time to collect your taxes, mayor",
                                                   },
                                RepeatingTime = new NotificationTime(0, 0, 0, 1)
                            },
                        }
        }
        ;

        foreach (var balanceNotification in notificationsList.Notifications)
        {
            // The default delay equals the repeat interval. SendLocalNotification falls back to it
            // when a caller passes a null time.
            balanceNotification.NotificationTime = balanceNotification.RepeatingTime;
        }

        // The catalogue is appended to, not replaced, so each call to Init adds another full set;
        // lookups then still return the first set.
        _allNotifications.AddRange(notificationsList.Notifications);

        InitCallback();
    }

    /// <summary>
    /// Runs after injection. It schedules the stale-entry prune and subscribes each game signal,
    /// and the app pause signal, to its handler.
    /// </summary>
    [PostConstruct]
    public void PostConstruct()
    {
        StartFlushTimer();

        jSignalPushBuildingStarted.AddListener(StartBuild);
        jSignalPushBuildingFinished.AddListener(EndBuild);
        jSignalPushBuildUpgradeStarted.AddListener(StartUpgrade);
        jSignalPushBuildUpgradeFinished.AddListener(EndUpgrade);
        jSignalPushPlantGrowingStarted.AddListener(StartGrowing);
        jSignalPushPlantGrowingFinished.AddListener(EndGrowing);
        jSignalPushProductionStarted.AddListener(StartProduction);
        jSignalPushProductionFinished.AddListener(EndProduction);
        jSignalPushReadyToTaxCollect.AddListener(ReadyToTaxesCollect);
        jSignalOnApplicationPause.AddListener(OnApplicationPause);
    }

    /// <summary> The game goes to the background: the pending notifications go to the system; back in the game: they are taken back. </summary>
    private void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
            FlushNotifications();
        else
            ClearRemoteNotifications();
    }

    /// <summary>
    /// The callback does not re-arm the timeout, so any later pruning comes from FlushNotifications
    /// calling CheckForCancel.
    /// </summary>
    private void StartFlushTimer()
    {
        jTimerManager.SetTimeout(FlushFrequency, time => {
            CheckForCancel();
        });
    }

    /// <summary>
    /// Queues each independent template with empty parameters and Independent set. CheckForCancel
    /// therefore never prunes them, and FlushNotification recomputes their fire time.
    /// </summary>
    private void SendIndependentNotifications()
    {
        foreach (var notification in _allNotifications.Where(notification => notification.Independent))
        {
            // Removes one earlier queued entry with the same type and empty parameters, so a
            // repeated call replaces the entry from the previous call instead of adding a second.
            CancelLocalNotification(notification.Type, string.Empty, string.Empty);

            _notificationsToSend.Add(new NotificationToSend(
                                         notification.Type,
                                         notification.NotificationTime,
                                         notification.RepeatingTime,
                                         string.Empty,
                                         string.Empty,
                                         true,
                                         notification.GeneratedNotificationMessage,
                                         notification.Title));

            Debug.Log("Add local independent push notification: " + notification.Type + " " + notification.GeneratedNotificationMessage + " Reapiting time: " + notification.GetRepeatingInterval() + " seconds", DebugColor);
        }
    }

    /// <summary>
    /// Returns the first catalogue entry with the given type, or null when there is none.
    /// </summary>
    private BalanceNotification GetNotificationByType(NotificationType notificationType)
    {
        return _allNotifications.FirstOrDefault(notification => notification.Type == notificationType);
    }

    /// <summary>
    /// Builds a queued entry from its catalogue template. A null time falls back to the template's
    /// default delay, the message is generated from the two parameters, and the result is frozen
    /// into a NotificationToSend. An unknown type is logged as an error and ignored.
    /// </summary>
    private void SendLocalNotification(NotificationType notificationType, NotificationTime notificationTime, string firstStringLocalizeParameter, string secondStringLocalizeParameter)
    {
        var notification = GetNotificationByType(notificationType);
        if (notification == null)
        {
            Debug.LogError("Была запрошена установка уведомления " + notificationType + " " + (int)notificationType + ", но такого уведомления в списке всех уведомлений не обнаружено");
            return;
        }

        if (notificationTime == null)
        {
            notificationTime = notification.NotificationTime;
        }

        // GeneratedNotificationMessage lives on the shared template and every request overwrites
        // it, so it is copied into the queued entry immediately after generation.
        notification.GenerateNotificationMessage(firstStringLocalizeParameter, secondStringLocalizeParameter);

        // FireTime is fixed inside this constructor, so the delay counts from this call, not from
        // the later flush.
        var notificationToSend = new NotificationToSend(notificationType, notificationTime, notification.RepeatingTime, firstStringLocalizeParameter, secondStringLocalizeParameter, false, notification.GeneratedNotificationMessage, notification.Title);

        _notificationsToSend.Add(notificationToSend);
    }

    /// <summary>
    /// Removes only the first queued entry whose type and both parameters match exactly. For
    /// example, two StartBuild calls for one building name queue two entries, and one EndBuild
    /// removes just one of them. A call with no match does nothing.
    /// </summary>
    public void CancelLocalNotification(NotificationType notificationType, string firstStringLocalizeParameter, string secondStringLocalizeParameter)
    {
        foreach (var notificationToSend in _notificationsToSend.Where(
            notificationToSend => notificationToSend.NotificationType == notificationType &&
            notificationToSend.FirstStringLocalizeParameter == firstStringLocalizeParameter &&
            notificationToSend.SecondStringLocalizeParameter == secondStringLocalizeParameter
            ))
        {
            
            // Removing from the list being enumerated is tolerated only because of the break right
            // after it; another MoveNext would throw InvalidOperationException.
            _notificationsToSend.Remove(notificationToSend);
            Debug.Log("Remove local notification: " + notificationToSend.NotificationType + " " + notificationToSend.GeneratedMessage, DebugColor);
            break;
        }
    }
    /// <summary>
    /// Drops dependent entries whose fire time has already passed, comparing against the local
    /// DateTime.Now. Independent entries stay queued whatever their time.
    /// </summary>
    private void CheckForCancel()
    {
        var now = DateTime.Now;
        // ToList takes a snapshot because CancelLocalNotification changes _notificationsToSend
        // during the loop. Removal goes by type and parameters, so the entry removed is the first
        // with those values.
        var toCancelList = _notificationsToSend.Where(n => n.FireTime <= now && !n.Independent).ToList();
        foreach (var notificationToSend in toCancelList)
        {
            CancelLocalNotification(notificationToSend.NotificationType,  notificationToSend.FirstStringLocalizeParameter,  notificationToSend.SecondStringLocalizeParameter);
        }
    }
    /// <summary>
    /// Pruning runs before the settings check, so stale entries are dropped even when notifications
    /// are disabled; when they are disabled, nothing reaches the controller.
    /// </summary>
    public void FlushNotifications()
    {
        CheckForCancel();

        if (!jGameSettings.IsPushNotificationsEnabled)
            return;

        // Sorting by fire time makes the per-type pick below take the earliest entry of each type.
        _notificationsToSend = _notificationsToSend.OrderBy(n => n.FireTime).ToList();

        var sorted = new List<NotificationToSend>();

        // At most one entry per enum value is flushed, in the order of the enum values. For
        // example, ProductionComplete entries due in one minute and in five minutes send only the
        // first, and the later one stays queued for a later pause.
        foreach (var item in Enum.GetValues(typeof(NotificationType)))
        {
            var notificationToSend = _notificationsToSend.FirstOrDefault(pp => pp.NotificationType == (NotificationType)item);
            if (notificationToSend != null)
            {
                sorted.Add(notificationToSend);
            }
        }

        foreach (var notificationToSend in sorted)
        {
            FlushNotification(notificationToSend);
        }
    }

    /// <summary>
    /// Writes the queued delay back onto the shared template, then hands the controller the
    /// message, the title, a fire time and the template's repeat interval.
    /// </summary>
    private void FlushNotification(NotificationToSend notificationToSend)
    {
        var notification = GetNotificationByType(notificationToSend.NotificationType);
        if (notification == null)
        {
            Debug.LogError("Была запрошена установка уведомления " + notificationToSend.NotificationType + " " + (int)notificationToSend.NotificationType + ", но такого уведомления в списке всех уведомлений не обнаружено");
            return;
        }

        // This changes the shared catalogue entry, so the last entry flushed for a type decides
        // what that template's getters return afterwards.
        notification.SetNotificationTime(notificationToSend.NotificationTime.Seconds,
                                         notificationToSend.NotificationTime.Minutes,
                                         notificationToSend.NotificationTime.Hours,
                                         notificationToSend.NotificationTime.Days);

        // Independent entries take their fire time from the template just updated, computed at
        // flush time; dependent entries keep the FireTime captured when they were queued.
        if (notificationToSend.Independent)
        {
            jPushNotificationsController.SendLocalNotificationWithSequence(notification.GetFireDateTime(),
                notification.GetRepeatingInterval(), notificationToSend.GeneratedMessage, notificationToSend.Title);
        }
        else
        {
            jPushNotificationsController.SendLocalNotificationWithSequence(notificationToSend.FireTime, notification.GetRepeatingInterval(), notificationToSend.GeneratedMessage, notificationToSend.Title);
        }
    }

    /// <summary>
    /// Asks the controller to cancel each queued entry, identified by its generated message and
    /// fire time, but leaves the queue intact so the next pause flushes the same entries again.
    /// </summary>
    public void ClearRemoteNotifications()
    {
        Debug.Log("Cancel Local Notifications: " + _notificationsToSend.Count, DebugColor);
        foreach (var notificationToSend in _notificationsToSend)
        {
            Debug.Log("Cancel Local Notifications: " + notificationToSend.GeneratedMessage, DebugColor);
            jPushNotificationsController.CancelLocalNotification(notificationToSend.GeneratedMessage, notificationToSend.FireTime);
        }
    }

    /// <summary>
    /// Same controller cancellation followed by emptying the queue, so nothing is sent again on the
    /// next pause.
    /// </summary>
    public void ClearAllNotifications()
    {
        ClearRemoteNotifications();
        _notificationsToSend.Clear();
    }

    /// <summary>
    /// Frozen record of one pending notification. Its type and both parameters form the key that
    /// the cancel calls match on.
    /// </summary>
    public class NotificationToSend
    {
        public NotificationToSend(NotificationType notificationType, NotificationTime notificationTime,
            NotificationTime repeatingTime, string firstStringLocalizeParameter, string secondStringLocalizeParameter,
            bool independent, string generatedMessage, string title)
        {
            NotificationType = notificationType;
            NotificationTime = notificationTime;
            NotificationRepeatingTime = repeatingTime;
            FirstStringLocalizeParameter = firstStringLocalizeParameter;
            SecondStringLocalizeParameter = secondStringLocalizeParameter;
            Independent = independent;
            GeneratedMessage = generatedMessage;
            // Computed once here, turning the delay into an absolute time at construction;
            // notificationTime must therefore be non-null.
            FireTime = NotificationTime.GetFireDateTime();
            Title = title;
        }

        public readonly NotificationType NotificationType;
        public readonly NotificationTime NotificationTime;
        public readonly NotificationTime NotificationRepeatingTime;
        public readonly string FirstStringLocalizeParameter;
        public readonly string SecondStringLocalizeParameter;
        public readonly bool Independent;
        public readonly string GeneratedMessage;
        public readonly string Title;

        public DateTime FireTime
        {
            get;
            private set;
        }
    }

    private void StartBuild(IMapObject building)
    {
        Debug.Log("Send build notification: " + building.Name + ": " + building.CurrentConstructTime, DebugColor);
        // The building name is the first parameter and part of the cancel key, so EndBuild must
        // pass the same name with an empty second parameter.
        SendLocalNotification(NotificationType.BuildingConstructed, new NotificationTime(building.CurrentLevelContructionTime), building.Name, string.Empty);
    }

    private void EndBuild(IMapObject building)
    {
        Debug.Log("Cancel build notification: " + building.Name + ": " + building.CurrentLevelContructionTime, DebugColor);
        // Matches only while Name still reads as it did in StartBuild.
        CancelLocalNotification(NotificationType.BuildingConstructed, building.Name, string.Empty);
    }

    private void StartUpgrade(IMapObject building)
    {
        Debug.Log("Send upgrade build notification: " + building.Name + ": " + building.Level, DebugColor);
        // The level string becomes the second parameter and part of the key.
        SendLocalNotification(NotificationType.BuildingUpgraded, new NotificationTime(building.CurrentLevelContructionTime), building.Name, building.Level.ToString());
    }

    private void EndUpgrade(IMapObject building)
    {
        Debug.Log("Cancel upgrade build notification: " + building.Name + ": " + building.Level, DebugColor);
        // Cancels only if Level reads the same as when StartUpgrade ran. If the level has already
        // changed, nothing matches and the entry stays queued.
        CancelLocalNotification(NotificationType.BuildingUpgraded, building.Name, building.Level.ToString());
    }

    /// <summary>
    /// Returns the product keyed by the first entry of IncomingProducts. A null producing or null
    /// IncomingProducts yields null, which makes the growing handlers return early.
    /// </summary>
    private Product GetProduct(IProducingItemData producing)
    {
        if (producing == null || producing.IncomingProducts == null) 

            return null;

        using (var enumerator = producing.IncomingProducts.GetEnumerator())
        {
            enumerator.MoveNext();

            return jProductsData.GetProduct(enumerator.Current.Key);
        }
    }

    private Product GetOutComingProduct(IProducingItemData producing)
    {
        return jProductsData.GetProduct(producing.OutcomingProducts);
    }

    private void StartGrowing(IProducingItemData producing, float time)
    {
        var product = GetProduct(producing);
        if (product == null)
        {
            return;
        }
        Debug.Log("Send plant growing notification: " + product.ProductName + " FireTime: " + ((int)time), DebugColor);
        // The float time is truncated toward zero before building the delay, so 59.9 becomes 59.
        SendLocalNotification(NotificationType.HarvestReady, new NotificationTime((int)time), product.ProductName, string.Empty);
    }

    private void EndGrowing(IProducingItemData producing)
    {
        var product = GetProduct(producing);
        if (product == null)
        {
            return;
        }
        Debug.Log("Cancel plant growing notification: " + product.ProductName, DebugColor);
        // Cancels by the same product name StartGrowing used, so both must resolve the same first
        // incoming product.
        CancelLocalNotification(NotificationType.HarvestReady, product.ProductName, string.Empty);
    }

    private void StartProduction(MapObjectintTypes producingType, IProducingItemData producing, float time)
    {
        // The name comes from the outgoing product, unlike the growing handlers, which read the
        // incoming products.
        var outProduct = GetOutComingProduct(producing);
        Debug.Log("Send production notification: " + outProduct.ProductName + " FireTime: " + ((int)time), DebugColor);
        SendLocalNotification(NotificationType.ProductionComplete, new NotificationTime((int)time), outProduct.ProductName, string.Empty);
    }

    private void EndProduction(MapObjectintTypes producingType, IProducingItemData producing)
    {
        var outProduct = GetOutComingProduct(producing);
        Debug.Log("Cancel production notification: " + outProduct.ProductName, DebugColor);
        // Matches only if the outgoing product name resolves the same as it did in
        // StartProduction.
        CancelLocalNotification(NotificationType.ProductionComplete, outProduct.ProductName, string.Empty);
    }

    private void ReadyToTaxesCollect(int time)
    {
        // Old TaxesReady entries are cancelled in the controller first, so only the new request is
        // meant to stand.
        RemoveNotificationsByType(NotificationType.TaxesReady);
        Debug.Log("Send ready to taxes notification: " + time, DebugColor);
        SendLocalNotification(NotificationType.TaxesReady, new NotificationTime(time), string.Empty, string.Empty);
    }

    /// <summary>
    /// Only cancels the matching entries in the controller. The entries themselves stay in
    /// _notificationsToSend.
    /// </summary>
    private void RemoveNotificationsByType(NotificationType type)
    {
        var notificationsToSend = _notificationsToSend.Where(n => n.NotificationType == type);
        foreach (var notificationToSend in notificationsToSend)
        {
            jPushNotificationsController.CancelLocalNotification(notificationToSend.GeneratedMessage, notificationToSend.FireTime);
        }
    }
}
