/*
 * Mutable data holder with unvalidated properties; Symbol is null until set.
 */
namespace LanviTec
{

    public class Sessions
    {
        public int Id { get; set; }
        public string Symbol { get; set; }
    } // end class
} // end namespace
