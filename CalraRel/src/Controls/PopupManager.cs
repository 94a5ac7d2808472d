/*
 * Lets popup content close the popup that hosts it: the extension climbs three Grid parents and,
 * when the next parent is a PopupCotainer, calls its Close; any other tree leaves the popup open.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace CalraRel.Controls
{
    public static class PopupManager
    {
        public static void CloseMeAsPopup(this FrameworkElement popupContent)
        {
            if (popupContent.Parent is Grid layoutRoot)
            {
                if (layoutRoot.Parent is Grid layoutRoot1)
                {
                    if (layoutRoot1.Parent is Grid layout)
                    {
                        if (layout.Parent is PopupCotainer layoutContainer)
                        {
                            layoutContainer.Close();
                        }
                    }
                }
            }
        }
    }
}
