/// <summary>
/// Easing curve names for the ActionSystem curves (Curve.GetEaseFromEnum); Linear is the
/// default.
/// </summary>
public enum Ease
{
    Linear,

    QuadIn,
    QuadOut,
    QuadInOut,

    CubicIn,
    CubicOut,
    CubicInOut,

    QuarticIn,
    QuarticOut,
    QuarticInOut,

    QntIn,
    QntOut,
    QntInOut,

    SinIn,
    SinOut,
    SinInOut,

    ExpoIn,
    ExpoOut,
    ExpoInOut,

    CircIn,
    CircOut,
    CircInOut
}
