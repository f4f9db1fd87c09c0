/*
 * Records an outgoing request for analytics, keeping its type and product id exactly as passed.
 */
namespace Assets.Scripts.Engine.Analytics.Model
{
    // Данные для аналитики
    public class RequestSendInfo
    {
        public RequestSendInfo(string requestType, string productId)
        {
            RequestType = requestType;
            ProductId = productId;
        }

        // Что просят ("Product")
        public string RequestType { get; private set; }

        /// <summary>
        /// The product id is kept as a plain string, not as a typed product id.
        /// </summary>
        public string ProductId { get; private set; }
    }
}
