/*
 * Pairs a snapshot file name with its URL as settable strings.
 */
namespace zalraRex.Models
{
    public class Snapshot
    {
        public string SnapshotFileName { get; set; }
        public string SnapshotUrl { get; set; }
    }
}
