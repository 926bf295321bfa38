/*
 * Unity property attribute that only stores the label passed to its constructor.
 */
using UnityEngine;

public class MyPropertyAttribute : PropertyAttribute
{
    public string Label;

    public MyPropertyAttribute( string label )
    {
        this.Label = label;
    }
}
