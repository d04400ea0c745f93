/*
 * Segment-change event signature and its arguments, which carry only the index of the segment
 * concerned.
 */
using System;

namespace SaveThePrincessProject.Towers
{
    public delegate void SegmentChanged(object sender, SegmentChangedEventArgs e);

    public class SegmentChangedEventArgs : EventArgs
    {
        public int SegmentIndex;
        public SegmentChangedEventArgs(int index)
        {
            this.SegmentIndex = index;
        }
    }
}
