using DrataZo.Utility;
using Xunit;

namespace DrataZo.Tests.Utility
{
    /// <summary>
    /// The colour pickers keep a colour as HSV. Mono's WindowsBase runs no property-changed
    /// callbacks, so the conversions are tested through the constructors, which call them.
    /// </summary>
    public class HSVTests
    {
        [Fact]
        public void RgbGivesHueSaturationAndValue()
        {
            var orange = new HSV((byte)255, (byte)128, (byte)0);
            Assert.Equal(30.12, orange.Hue, 2);
            Assert.Equal(1.0, orange.Saturation);
            Assert.Equal(1.0, orange.Value);

            // The red sector turns negative when blue exceeds green and wraps into 0..360.
            var pink = new HSV((byte)255, (byte)0, (byte)128);
            Assert.Equal(329.88, pink.Hue, 2);

            var blueGreen = new HSV((byte)0, (byte)128, (byte)255);
            Assert.Equal(209.88, blueGreen.Hue, 2);
        }

        [Fact]
        public void GreyHasNoHueOrSaturation()
        {
            var grey = new HSV((byte)100, (byte)100, (byte)100);
            Assert.Equal(0.0, grey.Hue);
            Assert.Equal(0.0, grey.Saturation);
            Assert.Equal(100 / 255.0, grey.Value, 6);

            var black = new HSV((byte)0, (byte)0, (byte)0);
            Assert.Equal(0.0, black.Saturation);
        }

        [Fact]
        public void HueSaturationAndValueGiveRgb()
        {
            var orange = new HSV(30.0, 1.0, 1.0);
            Assert.Equal(new byte[] { 255, 127, 0 }, new[] { orange.Red, orange.Green, orange.Blue });

            var paleViolet = new HSV(270.0, 0.5, 0.8);
            Assert.Equal(new byte[] { 153, 102, 204 }, new[] { paleViolet.Red, paleViolet.Green, paleViolet.Blue });

            var grey = new HSV(200.0, 0.0, 0.5);
            Assert.Equal(new byte[] { 127, 127, 127 }, new[] { grey.Red, grey.Green, grey.Blue });
        }
    }
}
