namespace Assets.LanraRa.ServerCommunication.Models
{
    /// <summary> What a failed request came to: the error code (ErrorType) and the message. </summary>
    public class ErrorData : IErrorData
    {
        public ErrorData()
        {
        }

        public ErrorData(int errorType, string errorMessage)
        {
            ErrorType = errorType;
            ErrorMessage = errorMessage;
        }

        /// <summary> The server's error code, else the HTTP status; 0 when the server could not be reached, 408 on timeout. </summary>
        public int ErrorType { get; set; }

        public string ErrorMessage { get; set; }

        public override string ToString()
        {
            return ErrorType + ": " + ErrorMessage;
        }
    }
}
