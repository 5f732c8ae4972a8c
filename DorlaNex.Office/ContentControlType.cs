/*
 * Content control kinds named as Word's types minus "wd". GetContentControlTitles maps by name, so
 * renaming a member breaks it.
 */
namespace DorlaNex.Office
{
    /// <summary>
    /// コントロールの種類
    /// </summary>
    public enum ContentControlType
    {
        ContentControlBuildingBlockGallery,

        ContentControlCheckBox,

        ContentControlComboBox,

        ContentControlDate,

        ContentControlDropdownList,

        ContentControlGroup,

        ContentControlPicture,

        ContentControlRichText,

        ContentControlText
    }
}
