using System;
using System.Collections.Generic;

namespace Assets.LanraRa.ServerCommunication.Models
{
    /// <summary> The answers of hash requests kept on the device (one LocalRequestData a route), saved by the local data manager. </summary>
    [Serializable]
    public class LocalReuqestDataKeeper
    {
        private readonly List<LocalRequestData> _requestsData = new List<LocalRequestData>();

        /// <summary> The kept data of the route, or null. </summary>
        public LocalRequestData GetLocalRequestData(string url)
        {
            foreach (var requestData in _requestsData)
            {
                if (requestData.Url == url)
                {
                    return requestData;
                }
            }

            return null;
        }

        /// <summary> Keeps the answer of the route with its hash (replacing the one kept before). </summary>
        public LocalRequestData SetLocalRequestData(string url, string data, string hash)
        {
            var requestData = GetLocalRequestData(url);
            if (requestData == null)
            {
                requestData = new LocalRequestData(url);
                _requestsData.Add(requestData);
            }

            requestData.Data = data;
            requestData.Hash = hash;
            requestData.PreloadedHash = hash;
            return requestData;
        }
    }
}
