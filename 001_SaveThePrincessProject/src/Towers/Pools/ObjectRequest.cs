namespace SaveThePrincessProject.Towers.Pools
{
    /// <summary>
    /// Base of the parameters that ask a pool for an object.
    /// </summary>
    public class ObjectRequest
    {
    }
}
