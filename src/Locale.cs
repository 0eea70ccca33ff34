/*
 * Keeps the user-visible English texts in one place as string constants.
 */
namespace BelviNo
{
    /// <summary>
    /// Texts of the storage browser.
    /// </summary>
    public static class Locale
    {
        /// <summary>
        /// Being const, these values are copied into each caller at build time, so changing one
        /// needs the callers rebuilt.
        /// </summary>
        public const string Card_Group = "Card Group";
        public const string Card_Set = "Card Set";
        public const string New_Card_Group = "New Card Group";
        public const string New_Card_Set = "New Card Set";
        public const string Remove__Q = "Remove?";
        public const string Do_you_want_to_remove_all_selected_items_Q = "Do you want to remove all selected items?";
        public const string Information = "Information";
        public const string Select_destination_card_set_first = "Select destination card set first.";
        /// <summary>
        /// Text before the bar is the description and text after it the pattern, the form a file
        /// dialog Filter expects.
        /// </summary>
        public const string Exported_Flash_Card_files__whose_name_ends_in_txt = "Exported Flash Card files (whose name ends in .txt)|*.txt";
        public const string Done = "Done";
        public const string Done__Close = "Done. Close.";
        public const string Failed = "Failed.";
    }

    /// <summary>
    /// Texts of the settings window.
    /// </summary>
    public static class msg
    {
        public const string this_action = "This action resets the card backgrounds to their defaults.";
        public const string are_you_sure = "Are you sure?";
    }
}
