namespace WaveEngine.Framework
{
    /// <summary>
    /// Applies a value set through a dependency property to the object that owns it.
    /// </summary>
    /// <param name="owner">The object whose property is set.</param>
    /// <param name="value">The new value.</param>
    public delegate void PropertyChangedCallback(object owner, object value);
}
