/*
 * Holds one bridge's endpoints, found by lowercase name. The indexer returns null for an unknown
 * name. Its setter replaces the matching endpoint or appends the value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelvoFen.WebDataBridge.StorageProviders;

namespace MelvoFen.WebDataBridge
{
    public class Bridge: List<EndPoint>
    {
        public EndPoint this[string endPointName]
        {
            get
            {
                // AddEndPoint stores names lowercase, so lowering the lookup name lets "Totals"
                // find "totals".
                var endPoints = from x in this where x.EndPointName == endPointName.ToLower() select x;
                return HasEndPoint(endPointName.ToLower()) ? endPoints.First() : null;
            }
            set
            {
                if (HasEndPoint(endPointName.ToLower()))
                    this[IndexOf(this[endPointName])] = value;
                else
                    this.Add(value);
            }
        }

        string bridgeId;
        public string BridgeId
        {
            get { return bridgeId; }
            set { bridgeId = value; }
        }

        public Bridge(string bridgeId)
        {
            // Lowercased here because bridge lookups lower their argument, so ids match regardless
            // of case.
            BridgeId = bridgeId.ToLower();
        }

        public bool HasEndPoint(string endPoint)
        {
            return (from x in this where x.EndPointName == endPoint.ToLower() select x).Count() > 0;
        }
    }
}
