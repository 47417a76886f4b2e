/*
 * Finds which monitors a form is on by comparing only the horizontal extents of the form and each
 * screen's Bounds; tops and bottoms are ignored. GetScreensOfForm sorts a copy of the screen list
 * left to right with ScreenSorter. It returns the contiguous run of screens from the first whose
 * right edge reaches the form's left edge to the last whose left edge reaches the form's right
 * edge. GetScreenOfForm instead picks the single screen that holds the largest share of the form's
 * width.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace LorbeVia
{
    /// <summary>
    /// Form Utilities
    /// </summary>
    public class FormsUtils
    {
        /// <summary>
        /// Gets a collection of windows screens based on a windows form.
        /// </summary>
        /// <param name="form">Windows Form, representing an application window.</param>
        /// <returns>Collection of Screens and its Bounds (Location and Size).</returns>
        public static ReadOnlyCollection<Screen> GetScreensOfForm(Form form)
        {
            List<Screen> screens = new List<Screen>();

            // With one monitor, the primary screen is returned and the form's position is not
            // checked.
            if (Screen.AllScreens.Length == 1)
            {
                screens.Add(Screen.PrimaryScreen);
            }
            else
            {
                // Sorting works on a copy, so the array returned by Screen.AllScreens is not
                // reordered.
                Screen[] tmpScreens = (Screen[])Screen.AllScreens.Clone();
                ScreenSorter screenSorter = new ScreenSorter();
                Array.Sort(tmpScreens, screenSorter);

                //determine nearest screen
                int indexFirst = 0;
                for (int i = 0; i < tmpScreens.Length; i++)
                {
                    // The comparison is inclusive, so a form whose left edge equals a screen's
                    // Right still counts that screen. If no screen qualifies, indexFirst stays 0.
                    if (form.Left <= tmpScreens[i].Bounds.Right)
                   {

                       indexFirst = i;
                       break;
                   }
                }

                int indexLast = 0;
                for (int i = tmpScreens.Length - 1; i >= 0; i--)
                {
                    if (form.Right >= tmpScreens[i].Bounds.Left)
                    {

                       indexLast = i;
                       break;
                    }
                }

                // Example: with screens at 0-1920 and 1920-3840 and a form spanning 1800 to 2200,
                // indexFirst is 0 and indexLast is 1, so both screens are returned.
                for (int i = indexFirst; i <= indexLast; i++)
                {
                    screens.Add(tmpScreens[i]);
                }
            }
            return new ReadOnlyCollection<Screen>(screens);
          }
        /// <summary>
        /// Gets a windows screens based on a windows form.
        /// </summary>
        /// <param name="form">Windows Form, representing an application window.</param>
        /// <returns>Windows Screen.</returns>
        public static Screen GetScreenOfForm(Form form)
        {
            Screen screen = null;

            float highestOverlappingPercentage = 0;

            Screen[] screens = (Screen[])Screen.AllScreens.Clone();
            foreach (Screen scr in screens)
            {
                if (form.Left <= scr.Bounds.Right)
                {
                    if (form.Right >= scr.Bounds.Left)
                    {
                        //Calculate Overlapping Area Percentage
                        int overlapLeft = Math.Max(form.Left, scr.Bounds.Left);
                        int overlapRight = Math.Min(form.Right, scr.Bounds.Right);

                        // This is the share of the form's width that lies inside this screen. For
                        // a form at 1800-2200 (width 400), screen 0-1920 gives (1920-1800)/400 =
                        // 0.3 and screen 1920-3840 gives 0.7, so the second screen is chosen.
                        float overlapPercentage = (float)(overlapRight - overlapLeft) / (float)form.Width;
                        // The test is strictly greater. Ties keep the screen seen first, and a
                        // screen that only touches the form (share 0) is never chosen, so the
                        // result is null when nothing overlaps.
                        if (overlapPercentage > highestOverlappingPercentage)
                        {
                            highestOverlappingPercentage = overlapPercentage;
                            screen = scr;
                        }
                    }
                }
            }

            return screen;
        }

        /// <summary>
        /// Orders screens by the x coordinate of their left edge. Array.Sort is not stable, so
        /// screens with equal Left come out in no fixed order.
        /// </summary>
        private class ScreenSorter : IComparer<Screen>
        {
            #region IComparer<Screen> Members

            public int Compare(Screen x, Screen y)
            {
                return x.Bounds.Left.CompareTo(y.Bounds.Left);
            }

            #endregion
        }
    }
}
