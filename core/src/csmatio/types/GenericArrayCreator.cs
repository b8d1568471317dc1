namespace csmatio.types
{
    /// <summary>
    /// This returns a flat T[] for the m by n dimensions, not a T[,].
    /// </summary>
    public interface GenericArrayCreator<T>
    {
        /// <summary>
        /// Creates an array with the given dimensions
        /// </summary>
        T[] CreateArray(int m, int n);
    }
}
