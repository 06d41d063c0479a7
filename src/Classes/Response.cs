namespace LocalizalosApp.Classes
{
    /// <summary>
    /// What ApiService answers: whether the call succeeded, the server's or the error's message,
    /// and the object read from the answer.
    /// </summary>
    public class Response
    {
        public bool IsSuccess { get; set; }

        public string Message { get; set; }

        public object Result { get; set; }
    }
}
