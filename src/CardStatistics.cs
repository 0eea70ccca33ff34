/*
 * Plain data holder with settable counts of correct, missed and new cards.
 */
namespace BelviNo
{
    public class CardStatistics
    {
        public int Correct { get; set; }
        public int Missed { get; set; }
        public int New { get; set; }
    }
}
