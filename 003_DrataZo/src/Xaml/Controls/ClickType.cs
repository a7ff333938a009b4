/*
 * Tells a single click apart from a double click.
 */
using System;

namespace DrataZo.Xaml.Controls
{
    public enum ClickType
    {
        Single,
        Double
    }
}
