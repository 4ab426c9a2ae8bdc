using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Drasavex.New_Controls
{
    /// <summary>
    /// A Button that dims smoothly while the mouse is over it and fades back when it leaves.
    /// </summary>
    public class SmoothFadeButton : Button
    {
        private static readonly TimeSpan FadeDuration = TimeSpan.FromMilliseconds(200);

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            BeginAnimation(OpacityProperty, new DoubleAnimation(0.7, FadeDuration));
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            BeginAnimation(OpacityProperty, new DoubleAnimation(1.0, FadeDuration));
        }
    }
}
