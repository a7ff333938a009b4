namespace DrataZo
{
    /// <summary>
    /// A single value sent as an analytics event's field.
    /// </summary>
    public class AnalyticsParam<T>
    {
        public AnalyticsParam(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
