using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// What a user sees wrong in a shown window whose layout comes from its .resx: visible controls
/// that cover one another, or that stand (in part) outside their parent. Linked into the test
/// projects of the parts whose forms the tests show.
/// </summary>
static class WindowLayout
{
    /// <summary>The faults in the window, one line each; empty when there are none.</summary>
    public static string Faults(Control window)
    {
        var faults = new List<string>();
        Collect(window, faults);
        return string.Join("\n", faults);
    }

    private static void Collect(Control parent, List<string> faults)
    {
        // the parts of a list, grid or box (Mono's scroll bars, editors) are not the form's own
        if (!(parent is Form || parent is UserControl || parent is Panel || parent is GroupBox || parent is TabControl || parent is SplitContainer))
            return;
        var shown = parent.Controls.Cast<Control>().Where(c => c.Visible && c.Width > 0 && c.Height > 0 && !(c is ScrollBar)).ToArray();
        bool scrolls = parent is ScrollableControl && ((ScrollableControl)parent).AutoScroll;
        for (int i = 0; i < shown.Length; i++)
        {
            if (!scrolls && !parent.ClientRectangle.Contains(shown[i].Bounds))
                faults.Add(string.Format("{0}.{1} {2} outside {3}", parent.Name, shown[i].Name, shown[i].Bounds, parent.ClientRectangle));
            for (int j = i + 1; j < shown.Length; j++)
            {
                if (shown[i].Bounds.IntersectsWith(shown[j].Bounds))
                    faults.Add(string.Format("{0}.{1}:{5} {2} covers {3} {4}", parent.Name, shown[i].Name, shown[i].Bounds, shown[j].Name, shown[j].Bounds, shown[i].GetType().Name));
            }
            Collect(shown[i], faults);
        }
    }
}
