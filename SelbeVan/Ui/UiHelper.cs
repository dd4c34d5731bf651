using System.Windows;
using System.Windows.Media;

namespace SelbeVan.Ui
{
    /// <summary>
    /// UiHelper提供静态方法支持
    /// </summary>
    public static class UiHelper
    {
        /// <summary>
        /// 图像类型
        /// </summary>
        public enum ImageType
        {
            QUESTION = 0, ERROR, WARNING
        }

        /// <summary>
        /// 窗体类型
        /// </summary>
        public enum WindowsType
        {
            MESSAGE = 0, ERROR
        }

        #region Visual子节点查找
        /// <summary>
        /// Visual子节点查找
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            // This is a depth-first search that checks each child and then its subtree before
            // moving to the next sibling. It returns the first match, or null when none exists.
            // parent must not be null, because VisualTreeHelper throws on null.
            T child = default(T);
            var numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }
        #endregion


        #region Visual子节点查找
        /// <summary>
        /// Visual子节点查找
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent"></param>
        /// <param name="childName"></param>
        /// <returns></returns>
        public static T FindChild<T>(DependencyObject parent, string childName)
where T : DependencyObject
        {
            // Confirm parent is valid.
            if (parent == null) return null;

            // Returns the first element of type T, depth-first, whose Name equals childName. A
            // null or empty childName matches the first element of type T. A null parent returns
            // null.
            T foundChild = null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                // If the child is not of the request child type child
                T childType = child as T;
                // Children that are not of type T, and T children with a different name, are
                // searched further, so a match nested inside another T is found.
                if (childType == null)
                {
                    // recursively drill down the tree
                    foundChild = FindChild<T>(child, childName);

                    // If the child is found, break so we do not overwrite the found child. 
                    if (foundChild != null) break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    var frameworkElement = child as FrameworkElement;
                    // If the child's name is set for search
                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        // if the child's name is of the request name
                        foundChild = (T)child;
                        break;
                    }
                    foundChild = FindChild<T>(child, childName);
                    if (foundChild != null) break;
                }
                else
                {
                    // child element found.
                    foundChild = (T)child;
                    break;
                }
            }
            return foundChild;
        }
        #endregion
    }
}
