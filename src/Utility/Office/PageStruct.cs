/*
 * Bit flags for page positions, each a distinct power of two so they combine with |: Header |
 * First is 3, and (value & Later) != 0 tests one position.
 */
using System;

namespace MELLETRA.Utility.Office
{
    /// <summary>
    /// 试卷版面中的位置，可组合
    /// </summary>
    [Flags]
    public enum PageStruct
    {
        Default = 0,
        Header = 1,
        First = 2,
        Later = 4,
        HeaderLeftBottom = 8,
        HeaderCenterBottom = 16,
        MiddleLine = 32
    }

    public delegate void OnPropertyChangeHandler(object sender, PropertyChangedArgs e);
}
