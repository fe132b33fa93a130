/*
 * Holds a segment id and name as plain settable properties.
 */
namespace AldaLin.Models
{
    public class filterSegments
    {
        public string SegmentId
        {
            get; set;
        }
        public string name
        {
            get; set;
        }
    }
}
