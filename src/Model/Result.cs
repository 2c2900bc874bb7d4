namespace DYHelper.Model
{
    /// <summary>
    /// The outcome of one server call: whether it succeeded, the server's message and the data.
    /// </summary>
    public class Result<T>
    {
        public bool IsSuccess { get; set; }
        public string Msg { get; set; }
        public T Data { get; set; }
    }
}
