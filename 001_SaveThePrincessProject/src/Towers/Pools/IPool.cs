/*
 * Pool contract: GetObject serves a request, ReleaseObject hands an object back.
 */
namespace SaveThePrincessProject.Towers.Pools
{
    interface IPool<T>
    {
        T GetObject(ObjectRequest req);
        void ReleaseObject(T po);
    }
}
