using System;

/// <summary>
/// Marks a field as shown but not editable in the inspector. No effect at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ReadOnlyAttribute : Attribute
{
}
