/*
 * Segment kinds; Normal and End share one model, LAST gets none.
 */
namespace SaveThePrincessProject.Towers
{
    public enum SegmentType
    {        
        Door,
        Normal,
        Hole,
        Top,
        End,
        LAST
    }    
}
