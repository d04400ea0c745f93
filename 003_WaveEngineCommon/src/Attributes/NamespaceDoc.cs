namespace WaveEngine.Common.Attributes
{
    /// <summary>
    /// Attributes that describe engine types and members.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
