namespace WaveEngine.Common.PhysicEngine
{
    /// <summary>
    /// Types shared with the physics engine.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
