namespace Assets.LanraRa.ServerCommunication.Models
{
    /// <summary> Server error codes (IErrorData.ErrorType) of game actions that callers handle themselves. </summary>
    public static class ErrorCode
    {
        /// <summary> A factory has no cell left to unlock. </summary>
        public const int NoCellsAvailable = 611;
    }
}
