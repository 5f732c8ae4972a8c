/*
 * Holds one Word content control as GetContentControlTitles reports it: its title, its type, and,
 * for drop-down and combo-box controls, its list entries keyed by display text.
 */
using System.Collections.Generic;

namespace DorlaNex.Office
{
    /// <summary>
    /// コントロール
    /// </summary>
    public class ContentControl : IContentControl
    {
        private Dictionary<string, string> _listItems;

        public Dictionary<string, string> ListItems
        {
            // The getter creates an empty dictionary on first read, or after null was set, so it
            // never returns null and callers can Add without checking.
            get
            {
                if (_listItems == null)
                {
                    _listItems = new Dictionary<string, string>();
                }
                return _listItems;
            }
            set
            {
                _listItems = value;
            }
        }

        public string Title { get; set; }

        public ContentControlType ControlType { get; set; }
    }
}
