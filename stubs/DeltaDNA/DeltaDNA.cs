// Stand-in for the deltaDNA Unity SDK (not served by any registry): DDNA, Singleton<T>, GameEvent, Transaction,
// Product, Params and Logger — only what src/ calls. No network: StartSDK only marks the SDK started, and every
// recorded event is kept in memory, in DDNA.RecordedEvents (shared by all DDNA instances), for tests to read.
// (DeltaDNA.Extensions — the event classes such as MissionStartedEvent and Price.ToProduct() — is the game's own
// code, not part of the SDK.)
using System.Collections.Generic;
using UnityEngine;

namespace DeltaDNA
{
    /// <summary>The SDK's MonoBehaviour singleton: Instance finds the one live component of type T or creates it on a
    /// new GameObject that survives scene loads.</summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }
                if (_instance == null)
                {
                    var go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<T>();
                }
                return _instance;
            }
        }
    }

    public class Logger
    {
        public enum Level { DEBUG = 0, INFO = 1, WARNING = 2, ERROR = 3 }
    }

    /// <summary>The SDK's entry point. Records events in memory; nothing is sent anywhere.</summary>
    public class DDNA : Singleton<DDNA>
    {
        /// <summary>An event as the SDK would have sent it: its name and its parameters.</summary>
        public sealed class RecordedEvent
        {
            public RecordedEvent(string name, Dictionary<string, object> parameters)
            {
                Name = name;
                Parameters = parameters;
            }

            public string Name { get; }
            public Dictionary<string, object> Parameters { get; }
            public override string ToString() => Name;
        }

        /// <summary>Every event recorded since the process started (or since a test cleared it), in order.</summary>
        public static readonly List<RecordedEvent> RecordedEvents = new List<RecordedEvent>();

        public string ClientVersion { get; set; }

        /// <summary>Stand-in only: the level last set and whether StartSDK was called, for tests.</summary>
        public Logger.Level LoggingLevel { get; private set; } = Logger.Level.WARNING;
        public bool HasStarted { get; private set; }

        public void SetLoggingLevel(Logger.Level level) => LoggingLevel = level;

        /// <summary>Marks the SDK started; no connection is made.</summary>
        public void StartSDK(string envKey, string collectURL, string engageURL, string userID) => HasStarted = true;

        public void RecordEvent<T>(T gameEvent) where T : GameEvent<T>
        {
            if (gameEvent == null) return;
            RecordedEvents.Add(new RecordedEvent(gameEvent.Name, gameEvent.AsDictionary()));
        }
    }

    /// <summary>Event parameters: a string-keyed dictionary whose values may be other Params.</summary>
    public class Params
    {
        protected readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public Params AddParam(string key, object value)
        {
            parameters[key] = value;
            return this;
        }

        public Dictionary<string, object> AsDictionary()
        {
            var copy = new Dictionary<string, object>();
            foreach (var pair in parameters) copy[pair.Key] = Plain(pair.Value);
            return copy;
        }

        internal static object Plain(object value)
        {
            if (value is Params p) return p.AsDictionary();
            if (value is System.Collections.IList list && !(value is string))
            {
                var items = new List<object>();
                foreach (var item in list) items.Add(Plain(item));
                return items;
            }
            return value;
        }
    }

    public class GameEvent<T> where T : GameEvent<T>
    {
        private readonly Params _parameters = new Params();

        public GameEvent(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public T AddParam(string key, object value)
        {
            _parameters.AddParam(key, value);
            return (T)this;
        }

        public Dictionary<string, object> AsDictionary() => _parameters.AsDictionary();
    }

    public class GameEvent : GameEvent<GameEvent>
    {
        public GameEvent(string name) : base(name) { }
    }

    public class Transaction<T> : GameEvent<T> where T : Transaction<T>
    {
        public Transaction(string name, string type, Product productsReceived, Product productsSpent)
            : base("transaction")
        {
            AddParam("transactionName", name);
            AddParam("transactionType", type);
            AddParam("productsReceived", productsReceived);
            AddParam("productsSpent", productsSpent);
        }

        public T SetReceipt(string receipt) => AddParam("transactionReceipt", receipt);
        public T SetProductId(string productId) => AddParam("productID", productId);
        public T SetServer(string server) => AddParam("transactionServer", server);
    }

    public class Transaction : Transaction<Transaction>
    {
        public Transaction(string name, string type, Product productsReceived, Product productsSpent)
            : base(name, type, productsReceived, productsSpent) { }
    }

    public class Product<T> : Params where T : Product<T>
    {
        private List<Params> _virtualCurrencies;
        private List<Params> _items;

        public T SetRealCurrency(string type, int amount)
        {
            AddParam("realCurrency", new Params()
                .AddParam("realCurrencyType", type)
                .AddParam("realCurrencyAmount", amount));
            return (T)this;
        }

        public T AddVirtualCurrency(string name, string type, int amount)
        {
            if (_virtualCurrencies == null)
            {
                _virtualCurrencies = new List<Params>();
                AddParam("virtualCurrencies", _virtualCurrencies);
            }
            _virtualCurrencies.Add(new Params().AddParam("virtualCurrency", new Params()
                .AddParam("virtualCurrencyName", name)
                .AddParam("virtualCurrencyType", type)
                .AddParam("virtualCurrencyAmount", amount)));
            return (T)this;
        }

        public T AddItem(string name, string type, int amount)
        {
            if (_items == null)
            {
                _items = new List<Params>();
                AddParam("items", _items);
            }
            _items.Add(new Params().AddParam("item", new Params()
                .AddParam("itemName", name)
                .AddParam("itemType", type)
                .AddParam("itemAmount", amount)));
            return (T)this;
        }
    }

    public class Product : Product<Product> { }
}
