/*
 * Contract for a content control description: its title, its control type, and its list entries
 * from display text to value.
 */
using System.Collections.Generic;

namespace DorlaNex.Office
{
    /// <summary>
    /// コントロール
    /// </summary>
    internal interface IContentControl
    {
        string Title { get; set; }

        ContentControlType ControlType { get; set; }

        Dictionary<string,string> ListItems { get; set; }
    }
}
