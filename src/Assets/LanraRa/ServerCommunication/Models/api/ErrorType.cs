namespace Assets.LanraRa.ServerCommunication.Models
{
    /// <summary> Error codes (IErrorData.ErrorType) of the transport and of the server that callers tell apart. </summary>
    public static class ErrorType
    {
        /// <summary> The server could not be reached. </summary>
        public const int NO_CONNECTION = 0;

        /// <summary> The request timed out. </summary>
        public const int TIMEOUT = 408;

        /// <summary> The server refused an in-app purchase (its receipt was not accepted). </summary>
        public const int PURCHASE_ERROR = 614;
    }
}
