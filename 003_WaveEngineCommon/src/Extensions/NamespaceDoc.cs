namespace WaveEngine.Common.Extensions
{
    /// <summary>
    /// Extension methods on engine and framework types.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
