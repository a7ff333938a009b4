/*
 * An adorner that shows one Control in the adorner layer over an element. The Child setter keeps
 * the visual tree in step, and layout passes sizes straight through to that child.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace DrataZo.Xaml.Adorners
{
public class ControlAdorner : Adorner {
    private Control m_child;

    public ControlAdorner(UIElement adornedElement, Control child) : base(adornedElement) {
        Child = child;
    }

    protected override int VisualChildrenCount {
        get { return 1; }
    }

    protected override Visual GetVisualChild(int index) {
        if (index != 0) throw new ArgumentOutOfRangeException();
        return m_child;
    }

    public Control Child {
        get { return m_child; }
        set {
            // The old child is removed before the new one is added, so a replaced control does not
            // stay attached as a visual child.
            if (m_child != null) RemoveVisualChild(m_child);
            m_child = value;
            if (m_child != null) AddVisualChild(m_child);
        }
    }

    protected override Size MeasureOverride(Size constraint) {
        m_child.Measure(constraint);
        InvalidateVisual();
        return m_child.DesiredSize;
    }

    protected override Size ArrangeOverride(Size finalSize) {
        // The child is placed at the top-left corner and fills the whole final size, and the
        // child's actual size is reported back.
        m_child.Arrange(new Rect(new Point(0, 0), finalSize));
        return new Size(m_child.ActualWidth, m_child.ActualHeight);
    }
}
}
