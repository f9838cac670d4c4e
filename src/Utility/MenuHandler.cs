/*
 * Clearing the model in OnBeforeContextMenu is what suppresses the menu, since CefSharp shows only
 * the items the model still holds.
 */
using CefSharp;

namespace MELLETRA.Utility
{
    /// <summary>
    /// 浏览器右键菜单：去掉所有菜单项，页面上不显示菜单
    /// </summary>
    public class MenuHandler : IContextMenuHandler
    {
        public void OnBeforeContextMenu(IBrowser browser, IFrame frame, IMenuModel model)
        {
            model.Clear();
        }
    }
}
