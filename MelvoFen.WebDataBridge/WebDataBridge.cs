/*
 * Keeps the process-wide registry of bridges, each a list of endpoints, and hands out their data.
 * Methods that Initialize finds, or other callers, register endpoints through AddEndPoint on
 * Instance. AddEndPoint creates a missing bridge and skips an existing endpoint name. It gives
 * each endpoint a provider shared by all endpoints of the same provider type. GetEndPointData
 * finds the bridge and endpoint by lowercase name, and the endpoint then reads its provider or
 * runs its data function.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelvoFen.WebDataBridge.StorageProviders;

namespace MelvoFen.WebDataBridge
{
    public class WebDataBridge: List<Bridge>
    {
        private static WebDataBridge _instance = null;
        private static readonly object instanceLock = new object();
        /// <summary>
        /// Holds one instance per provider type, created on first request by GetStorageProvider.
        /// </summary>
        private List<IWebDataBridgeStorageProvider> storageProviders = null;

        public Bridge this[string bridgeName]
        {
            get
            {
                var bridges = from x in this where x.BridgeId == bridgeName.ToLower() select x;
                // HasGroup counts matches, and only exactly one match counts as present. Otherwise
                // null is returned.
                return HasGroup(bridgeName.ToLower()) ? bridges.First() : null;
            }
            set
            {
                if (HasGroup(bridgeName.ToLower()))
                    this[IndexOf(this[bridgeName])] = value;
                else
                    this.Add(value);
            }
        }

        public static WebDataBridge Instance
        {
            get
            {
                // Lazy creation under a lock, so concurrent first requests share one instance.
                lock (instanceLock)
                {
                    if (_instance == null)
                        _instance = new WebDataBridge();
                }

                return _instance;
            }
            set
            {
                _instance = value;
            }
        }

        public WebDataBridge()
            : base()
        {
            // Once the singleton exists, any further construction throws. New instances are
            // possible only before Instance is first read or after it has been set to null.
            if (_instance != null)
                throw new Exception("BLAH!");

            if (storageProviders == null)
                storageProviders = new List<IWebDataBridgeStorageProvider>();
        }


        /// <summary>
        /// Calls every public method marked WebDataBridgeRegistration: an instance method on a fresh
        /// instance of its type, which so needs a public parameterless constructor; a static method
        /// with no instance, so it may sit in a static class.
        /// </summary>
        public static void Initialize()
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();

            foreach (var assembly in assemblies)
            {
                Type[] types = assembly.GetTypes();
                foreach (Type type in types)
                {
                    MethodInfo[] methods = type.GetMethods();
                    foreach (MethodInfo method in methods)
                    {
                        if (Attribute.IsDefined(method, typeof(WebDataBridgeRegistration)))
                            method.Invoke(method.IsStatic ? null : Activator.CreateInstance(type), null);
                    }
                }
            }
        }

        public WebDataBridge AddEndPoint<T, TProvider>(
            string bridgeId,
            string endPoint, string description, 
            Func<T> getDataFunc) where T : class where TProvider: IWebDataBridgeStorageProvider
        {
            // Reading the indexer for a missing bridge yields null, so the bridge is created once
            // and later calls reuse it.
            bool hasGroup = this[bridgeId] != null;
            if (!hasGroup)
                this[bridgeId] = new Bridge(bridgeId);

            // A name already present is left as it is, so a second registration under the same
            // name keeps the first data function and provider.
            if (!this[bridgeId].HasEndPoint(endPoint))
            {
                // Func<T> passes as Func<object> because T is a reference type. The name is
                // lowered to match lookups.
                this[bridgeId].Add(new EndPoint(
                    this[bridgeId],
                    GetStorageProvider<TProvider>(),
                    getDataFunc
                )
                {
                    EndPointName = endPoint.ToLower(),
                    Description = description
                });
            }

            return this;
        }

        public WebDataBridge AddEndPoint<T>(
            string bridgeId,
            string endPoint, string description,
            Func<T> getDataFunc) where T : class
        {
            return AddEndPoint<T, StorageProviders.Default>(bridgeId, endPoint, description, getDataFunc);
        }

        public WebDataBridge AddEndPoint<TProvider>(
            string bridgeId,
            string endPoint, string description,
            Func<object> getDataFunc
        ) where TProvider : IWebDataBridgeStorageProvider
        {
            return AddEndPoint<object, TProvider>(bridgeId, endPoint, description, getDataFunc);
        }

        public T GetEndPointData<T>(string bridgeId, string endPoint, bool freshData = false) where T : class
        {
            // An unknown bridge or endpoint gives null instead of throwing.
            bool IsValid = this[bridgeId] != null && this[bridgeId][endPoint] != null;
            if (IsValid)
            {
                // With freshData the function runs in Refresh. With ASPNetCache a null result
                // removes the entry, so RetrieveData then runs the function a second time.
                if (freshData)
                    this[bridgeId][endPoint].Refresh();

                return this[bridgeId][endPoint].RetrieveData<T>();
            }
            return default(T);
        }

        public object GetEndPointData(string bridgeId, string endPoint, bool freshData = false)
        {
            return GetEndPointData<object>(bridgeId, endPoint, freshData);
        }

        private IWebDataBridgeStorageProvider GetStorageProvider<T>() where T : IWebDataBridgeStorageProvider
        {
            // Activator needs a public parameterless constructor on the provider type.
            if ((from x in storageProviders where x.GetType() == typeof(T) select x).Count() == 0)
                storageProviders.Add(Activator.CreateInstance<T>());

            return (from x in storageProviders where x.GetType() == typeof(T) select x).First();
        }

        private bool HasGroup(string bridgeId)
        {
            var bridges = from x in this where x.BridgeId == bridgeId.ToLower() select x;
            return bridges.Count() == 1;
        }
    }
}
