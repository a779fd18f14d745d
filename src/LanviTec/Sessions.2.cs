/*
 * Mutable data holder with unvalidated properties; Symbol is null until set.
 */
namespace LanviTec
{

    public partial class Sessions
    {
    } // end class
} // end namespace
