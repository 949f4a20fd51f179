/*
 * Pairs a snapshot's file name with its URL, with no logic.
 */
namespace zalraRex.Models
{
    public class Snapshot
    {
        public string SnapshotFileName { get; set; }
        public string SnapshotUrl { get; set; }
    }
}
