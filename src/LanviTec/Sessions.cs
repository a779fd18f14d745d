/*
 * Holds a session's numeric id and text symbol in plain settable properties, with no validation.
 * Mutable data holder with unvalidated properties; Symbol is null until set.
 */
namespace LanviTec
{
    /// <summary>
    /// Data structure representing a WhatsApp session.
    /// </summary>
    public class Sessions
    {

        // Unique identifier for the session
        private int id;
        public int Id { get => id; set => id = value; }


        /// <summary>
        /// Stays null until assigned.
        /// </summary>
        private string symbol;
        public string Symbol { get => symbol; set => symbol = value; }
    } // end class
} // end namespace
