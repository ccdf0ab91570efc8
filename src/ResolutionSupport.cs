using UnityEngine;

/// <summary>
/// The display's resolutions grouped by aspect ratio, and the call that applies one.
/// </summary>
public static class ResolutionSupport
{
    /// <summary>
    /// Whether ChangeResolution keeps the display fullscreen; it starts as the screen is.
    /// </summary>
    public static bool FullScreen = Screen.fullScreen;

    /// <summary>
    /// Built once and shared, so a ForceAdd stays in the set: [0] 4:3, [1] 16:9, [2] 16:10.
    /// </summary>
    private static ResolutionSet[] sets;

    public static ResolutionSet[] Screens()
    {
        if (sets == null)
        {
            sets = new ResolutionSet[] { new ResolutionSet(4, 3), new ResolutionSet(16, 9), new ResolutionSet(16, 10) };
            // Each display mode goes to the set whose ratio it matches, once even when the display
            // lists it for several refresh rates; modes of other ratios are left out.
            foreach (Resolution r in Screen.resolutions)
            {
                foreach (ResolutionSet set in sets)
                {
                    if (set.GetData().Find(r.width, r.height) == -1 && set.Add(new StrippedResolution(r.width, r.height)))
                        break;
                }
            }
            foreach (ResolutionSet set in sets)
                set.GetData().Sort(ResolutionSetSort);
        }
        return sets;
    }

    public static void ChangeResolution(int width, int height)
    {
        Screen.SetResolution(width, height, FullScreen);
    }

    /// <summary>
    /// Smallest first: by width, then by height.
    /// </summary>
    public static int ResolutionSetSort(StrippedResolution a, StrippedResolution b)
    {
        if (a.width != b.width)
            return a.width.CompareTo(b.width);
        return a.height.CompareTo(b.height);
    }
}
