/*
 * Music track identifiers, with None first and a LAST entry ending the list.
 */
namespace SaveThePrincessProject.Managers
{
    public enum MUSICS { 
        None, MainLoop,  MenuLoop,  LAST
    };
}
