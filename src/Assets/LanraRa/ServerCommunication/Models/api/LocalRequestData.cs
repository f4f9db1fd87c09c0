using System;

namespace Assets.LanraRa.ServerCommunication.Models
{
    /// <summary>
    /// The answer of a hash request kept on the device: its route, text and hash (the server's ETag), and the hash the
    /// server announced at start (/v1/game/cache). While both hashes are the same the answer is used without asking.
    /// </summary>
    [Serializable]
    public class LocalRequestData
    {
        public LocalRequestData()
        {
        }

        public LocalRequestData(string url)
        {
            Url = url;
        }

        public string Url { get; set; }

        public string Data { get; set; }

        public string Hash { get; set; }

        public string PreloadedHash { get; set; }

        /// <summary> The kept answer is the server's current one. </summary>
        public bool IsActual
        {
            get { return Data != null && !string.IsNullOrEmpty(Hash) && Hash == PreloadedHash; }
        }
    }
}
