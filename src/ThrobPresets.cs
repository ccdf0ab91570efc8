/*
 * Builds Throbber.ThrobInstance settings for named effects, a new instance on every call so each
 * caller stops only its own. Presets differ in frequency, rate, scale growth, colour and sync.
 * ImageBlink blinks the canvas and sets no scale growth or colour.
 */
using UnityEngine;

public static class ThrobPresets
{
    public static Throbber.ThrobInstance DefaultThrob()
    {
        Throbber.ThrobInstance ret = new Throbber.ThrobInstance();

        ret.Freq = 1f;
        ret.Rate = 1f;
        ret.ScaleIncrease = new Vector3(1f, 1f, 1f);
        ret.ColorChange = Color.white;

        return ret;
    }

    public static Throbber.ThrobInstance Multiclear()
    {
        Throbber.ThrobInstance ret = new Throbber.ThrobInstance();

        ret.Freq = .7f;
        ret.Rate = .6f;
        // Zero z growth keeps the pulse in the text's plane.
        ret.ScaleIncrease = new Vector3(.4f, .4f, 0);
        ret.ColorChange = Color.white;

        return ret;
    }

    public static Throbber.ThrobInstance GainPower()
    {
        Throbber.ThrobInstance ret = new Throbber.ThrobInstance();

        ret.Freq = 1f;
        ret.Rate = .6f;
        ret.ScaleIncrease = new Vector3(.1f, .1f, .1f);
        ret.Sync = true;
        ret.ColorChange = Color.white;


        return ret;
    }

    public static Throbber.ThrobInstance ImageBlink()
    {
        Throbber.ThrobInstance ret = new Throbber.ThrobInstance();

        ret.Freq = .8f;
        ret.Rate = .4f;
        ret.Sync = true;
        ret.CanvasBlink = true;

        return ret;
    }

    public static Throbber.ThrobInstance TrayAlert()
    {
        Throbber.ThrobInstance ret = new Throbber.ThrobInstance();

        ret.Freq = .5f;
        ret.Rate = 1.5f;
        ret.Sync = true;
        ret.ColorChange = Color.red;
        // Color is a struct, so lowering alpha to .15 changes only this instance's copy of red.
        ret.ColorChange.a = .15f;

        return ret;
    }
}
