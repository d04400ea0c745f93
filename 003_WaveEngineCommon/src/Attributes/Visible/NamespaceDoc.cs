namespace WaveEngine.Common.Attributes.Visible
{
    /// <summary>
    /// Attributes that describe how members are shown in tools.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
