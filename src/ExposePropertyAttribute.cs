using System;

/// <summary>
/// Marks a property to be shown in the inspector so its setter runs on edits. No effect at run
/// time.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class ExposePropertyAttribute : Attribute
{
}
