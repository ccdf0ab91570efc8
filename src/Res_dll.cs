/*
 * Groups screen resolutions by aspect ratio. A ResolutionSet keeps an SRList of width-height pairs
 * and accepts pairs whose ratio lies within 0.05 of its own.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public struct StrippedResolution
{
    public double width;
    public double height;
    public StrippedResolution(double width, double height)
    {
        this.width = width;
        this.height = height;
    }
}

public class SRList : List<StrippedResolution>
{
    public SRList()
    {
    }

    /// <summary>
    /// Returns the index of the first entry within 0.05 of both x and y, or -1 when none matches.
    /// </summary>
    public int Find(int x, int y)
    {
        int i = 0;
        foreach (StrippedResolution r in this)
        {
            // Because of floating point worries
            if ((Math.Abs(x - r.width) < 0.05) && (Math.Abs(y - r.height) < 0.05))
            {
                return i;
            }
            i++;
        }
        return -1;
    }

};

public class ResolutionSet
{
    public string AspectRatio = "0:0";
    private SRList data = new SRList();
    public double RawRatio;
    public ResolutionSet(double width, double height)
    {
        RawRatio = width / height;
        AspectRatio = string.Empty + width + ":" + height;
    }

    public SRList GetData()
    {
        return data;
    }

    /// <summary>
    /// Skips the ratio check and re-sorts the list after every insert.
    /// </summary>
    public void ForceAdd(int x, int y)
    {
        data.Add(new StrippedResolution(x, y));
        data.Sort(ResolutionSupport.ResolutionSetSort);
    }

    public bool Add(StrippedResolution res)
    {
        // Example: a 16:9 set has RawRatio about 1.778. 1920x1080 matches and is added, while
        // 1280x1024 gives 1.25, off by about 0.53, and is rejected.
        if (Math.Abs(RawRatio - (res.width / res.height)) > 0.05)
        {
            return false;
        }
        else
        {
            data.Add(res);
            return true;
        }
    }
};
