using System;
using System.Linq;
using Microsoft.Xna.Framework;
using System.Xml.Serialization;
using System.ComponentModel;

namespace PixelEngine
{
    /// <summary>
    /// An RGBA color.
    /// </summary>
    [TypeConverter(typeof(PixColorConverter))]
    public struct PixColor
    {
        /// <summary>
        /// Red value
        /// </summary>
        public byte R;

        /// <summary>
        /// Green value
        /// </summary>
        public byte G;

        /// <summary>
        /// Blue value
        /// </summary>
        public byte B;

        /// <summary>
        /// Alpha value
        /// </summary>
        public byte A;

        public static PixColor White { get { return new PixColor(255, 255, 255, 255); } }
        public static PixColor Black { get { return new PixColor(0, 0, 0, 255); } }
        public static PixColor Red { get { return new PixColor(255, 0, 0, 255); } }
        public static PixColor Green { get { return new PixColor(0, 255, 0, 255); } }
        public static PixColor Blue { get { return new PixColor(0, 0, 255, 255); } }
        public static PixColor Yellow { get { return new PixColor(255, 255, 0, 255); } }
        /// <summary>
        /// Orange goes through the three-int constructor, so its alpha is also 255.
        /// </summary>
        public static PixColor Orange { get { return new PixColor(255, 165, 0); } }
        public static PixColor Transparent { get { return new PixColor(0, 0, 0, 0); } }

        /// <summary>
        /// Multiplies a color by a value.
        /// </summary>
        /// <param name="c">The color to multiply.</param>
        /// <param name="value">The value to multiply c by.</param>
        /// <returns>c * value</returns>
        public static PixColor operator *(PixColor c, float value)
        {
            // Channels are multiplied and truncated, and alpha is kept as is. value is expected in
            // [0, 1]; the result is not clamped before the byte cast.
            return new PixColor((byte)(c.R * value), (byte)(c.G * value), (byte)(c.B * value), c.A);
        }

        /// <summary>
        /// Perform color multiplication (similar to value multiplication).
        /// </summary>
        /// <returns>c1 * c2</returns>
        public static PixColor operator *(PixColor c1, PixColor c2)
        {
            // Integer division by 255 is used instead of float math with a clamping cast, so
            // white leaves a colour as it is.
            return new PixColor(c1.R * c2.R / 255, c1.G * c2.G / 255, c1.B * c2.B / 255, c1.A * c2.A / 255);
        }

        /// <summary>
        /// Check equality between two colors.
        /// </summary>
        /// <returns>true if c1 and c2 are equal; false otherwise.</returns>
        public static bool operator ==(PixColor c1, PixColor c2)
        {
            // All four channels are compared, so colors that differ only in alpha are unequal.
            return c1.R == c2.R && c1.G == c2.G && c1.B == c2.B && c1.A == c2.A;
        }

        /// <summary>
        /// Check inequality between two colors.
        /// </summary>
        /// <returns>true if c1 and c2 are not equal; false otherwise.</returns>
        public static bool operator !=(PixColor c1, PixColor c2)
        {
            return !(c1 == c2);
        }

        /// <summary>
        /// Converts a native (Unity) color to a PixColor.
        /// </summary>
        /// <param name="color">The color to convert.</param>
        /// <returns>A new PixColor matching the native color.</returns>
        public static PixColor FromNativeColor(UnityEngine.Color color)
        {
            // Unity channels are floats in [0, 1]; the float constructor scales them by 255 and
            // truncates, so 0.5 becomes 127.
            return new PixColor(color.r, color.g, color.b, color.a);
        }

        /// <summary>
        /// Converts a PixColor into premultiplied format.
        /// </summary>
        /// <param name="c">The PixColor to convert</param>
        /// <returns>The premultiplied version of c.</returns>
        public static PixColor FromNonPremultiplied(PixColor c)
        {
            // This produces a premultiplied color: each channel is scaled by alpha / 255 and
            // truncated, and alpha is unchanged. Example: (200, 100, 50, 128) gives (100, 50, 25,
            // 128).
            float a = c.A / 255.0f;
            return new PixColor((byte)(c.R * a), (byte)(c.G * a), (byte)(c.B * a), c.A);
        }

        /// <summary>
        /// Converts a color given in Hue, Saturation and Value into RGB.
        /// </summary>
        /// <param name="h">The hue (0 to 360).</param>
        /// <param name="s">The saturation (0 to 1).</param>
        /// <param name="v">The value.</param>
        /// <returns>The RGB color with full alpha.</returns>
        public static PixColor FromHSV(double h, double s, double v)
        {
            double r = 0, g = 0, b = 0;
            // A saturation of zero is gray: all channels equal v.
            if (s == 0)
            {
                r = v;
                g = v;
                b = v;
            }
            else
            {
                // hh picks one of six 60-degree sectors and ff is the position inside it. The % 6
                // maps a hue of 360 back to sector 0, which is red.
                double hh = h / 60;
                int ihh = (int)Math.Floor(hh) % 6;
                double ff = hh - Math.Floor(hh);
                double p = v * (1.0 - s);
                double q = v * (1.0 - (s * ff));
                // p, q and t are the channel levels for the sector's floor, its falling edge and
                // its rising edge.
                double t = v * (1.0 - (s * (1.0 - ff)));

                // Example: h 120, s 1, v 1 gives sector 2 with ff 0, so p = 0 and t = 0, which is
                // pure green.
                switch (ihh)
                {
                    case 0:
                        r = v;
                        g = t;
                        b = p;
                        break;

                    case 1:
                        r = q;
                        g = v;
                        b = p;
                        break;

                    case 2:
                        r = p;
                        g = v;
                        b = t;
                        break;

                    case 3:
                        r = p;
                        g = q;
                        b = v;
                        break;

                    case 4:
                        r = t;
                        g = p;
                        b = v;
                        break;

                    case 5:
                        r = v;
                        g = p;
                        b = q;
                        break;
                }
            }

            // v, and so every channel, is expected in [0, 1]; the float constructor scales by 255
            // and sets alpha to 255.
            return new PixColor((float)r, (float)g, (float)b);
        }

        /// <summary>
        /// Constructs a new color with a specified red, green, and blue values, with full alpha.
        /// </summary>
        /// <param name="r">The red value</param>
        /// <param name="g">The green value</param>
        /// <param name="b">The blue value</param>
        public PixColor(byte r, byte g, byte b)
            : this(r, g, b, (byte)255)
        {
        }

        /// <summary>
        /// Constructs a new color with specified red, green, blue, and alpha values.
        /// </summary>
        /// <param name="r">The red value</param>
        /// <param name="g">The green value</param>
        /// <param name="b">The blue value</param>
        /// <param name="a">The alpha value</param>
        public PixColor(byte r, byte g, byte b, byte a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        /// <summary>
        /// Constructs a new color with a specified red, green, and blue value, with a full alpha.
        /// </summary>
        /// <param name="r">The red value</param>
        /// <param name="g">The green value.</param>
        /// <param name="b">The blue value</param>
        public PixColor(int r, int g, int b)
            : this(r, g, b, 255)
        {
        }

        /// <summary>
        /// Constructs a new color with a specified red, green, blue and alpha values, each having a range of [0, 255].
        /// </summary>
        /// <param name="r">The red value.</param>
        /// <param name="g">The green value.</param>
        /// <param name="b">The blue value.</param>
        /// <param name="a">The alpha value.</param>
        public PixColor(int r, int g, int b, int a)
        {
            // Values outside [0, 255] are not clamped before the byte cast.
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        /// <summary>
        /// Constructs a new color with red, green and blue values, each having a range of [0, 1], with a full alpha.
        /// </summary>
        /// <param name="r">The red value.</param>
        /// <param name="g">The green value.</param>
        /// <param name="b">The blue value.</param>
        public PixColor(float r, float g, float b)
            : this(r, g, b, 1)
        {
        }

        /// <summary>
        /// Constructs a new color with red, green, blue and alpha values, each having a range of [0, 1].
        /// </summary>
        /// <param name="r">The red value.</param>
        /// <param name="g">The green value.</param>
        /// <param name="b">The blue value.</param>
        /// <param name="a">The alpha value.</param>
        public PixColor(float r, float g, float b, float a)
        {
            // Channels are scaled by 255 and truncated, not rounded, so 0.999 becomes 254. Inputs
            // above 1 or below 0 are not clamped.
            R = (byte)(r * 255);
            G = (byte)(g * 255);
            B = (byte)(b * 255);
            A = (byte)(a * 255);
        }

        /// <summary>
        /// Constructs a new color with a Vector3 containing three floats, representing the red, green and blue values.
        /// </summary>
        /// <param name="colorVector">The red, green and blue values, each in the range [0, 1].</param>
        public PixColor(Vector3 colorVector)
            : this(colorVector.X, colorVector.Y, colorVector.Z)
        {
        }

        /// <summary>
        /// Linearly interpolates between two colors.
        /// </summary>
        /// <param name="color1">The start color.</param>
        /// <param name="color2">The end color.</param>
        /// <param name="lerp">The interpolation amount.</param>
        /// <returns>The interpolated color.</returns>
        public static PixColor Lerp(PixColor color1, PixColor color2, float lerp)
        {
            // Each channel is interpolated separately and truncated back to an integer, alpha
            // included.
            return new PixColor(
                (int)PixUtil.Lerp(color1.R, color2.R, lerp),
                (int)PixUtil.Lerp(color1.G, color2.G, lerp),
                (int)PixUtil.Lerp(color1.B, color2.B, lerp),
                (int)PixUtil.Lerp(color1.A, color2.A, lerp)
            );
        }

        /// <summary>
        /// Converts the color object to a string in the format "Red, Green, Blue, Alpha" where each value is an integer from 0 to 255.
        /// </summary>
        /// <returns>The string.</returns>
        public override string ToString()
        {
            // PixColorConverter.ConvertFrom parses this format, so the string round-trips.
            return R + ", " + G + ", " + B + ", " + A;
        }

        /// <summary>
        /// Gets the color represented as an HSV color.
        /// </summary>
        /// <param name="h">The hue.</param>
        /// <param name="s">The saturation.</param>
        /// <param name="v">The value.</param>
        public void GetHSV(out float h, out float s, out float v)
        {
            // Find RGB in range [0, 1]
            float red = R / 255.0f;
            // All three outputs are in [0, 1]. h is a fraction of a full turn, not degrees, so
            // multiply it by 360 before passing it to FromHSV.
            float green = G / 255.0f;
            float blue = B / 255.0f;

            // Determine the min and max values.
            float min = Math.Min(red, Math.Min(green, blue));
            float max = Math.Max(red, Math.Max(green, blue));

            // Determine the chroma (range between the min and max values).
            float chroma = max - min;

            // The value is simply the max value.
            v = max;

            // If Chroma is zero, it's a shade of gray, and thus has not saturation or hue.
            // Otherwise, calculate the hue and saturation.
            if (chroma == 0)
            {
                // Gray, including black, reports hue and saturation 0. Taking this branch when
                // chroma is 0 also keeps the divisions below from dividing by zero.
                h = 0;
                s = 0;
            } 
            else 
            {
                // Determine the saturation. It's chroma divided by the max value.
                s = chroma / max;

                // Calculate the color distance for each of the three colors
                // using the functions in http://www.easyrgb.com/index.php?X=MATH&H=18
                float deltaRed   = ((max - red) / 6.0f + chroma / 2) / chroma;
                // Each delta is 0.5 for the channel at max and rises to 2/3 for a channel at min.
                // Example: pure green (0, 255, 0) gives deltaRed = deltaBlue = 2/3 and deltaGreen
                // = 0.5, so the green branch yields h = 1/3, which is 120 degrees.
                float deltaGreen = ((max - green) / 6.0f + chroma / 2) / chroma;
                float deltaBlue  = ((max - blue) / 6.0f + chroma / 2) / chroma;

                // Find the value closest to one.
                if (red == max)
                    h = deltaBlue - deltaGreen;
                else if (green == max)
                    h = (1.0f / 3.0f) + deltaRed - deltaBlue;
                else
                    h = ((2.0f / 3.0f) + deltaGreen - deltaRed);

                // If h gone outside of the desired range, add or subtract one to get it there.
                if(h < 0)
                    h = h + 1;
                // Red at max with blue above green gives a negative h, which the +1 above wraps.
                // Example: (255, 0, 128) gives about -0.08, which becomes about 0.92.
                if(h > 1)
                    h = h - 1;
            }
        }

        /// <summary>
        /// Converts this color to a vector3. It's assumed that the color is in RGBA format.
        /// </summary>
        /// <returns>The red, green and blue values in the range [0, 1].</returns>
        public Vector3 ToVector3()
        {
            return new Vector3(R / 255.0f, G / 255.0f, B / 255.0f);
        }

        /// <summary>
        /// Converts this color to a vector4. It's assumed that the color is in RGBA format.
        /// </summary>
        /// <returns>The red, green, blue and alpha values in the range [0, 1].</returns>
        public Vector4 ToVector4()
        {
            return new Vector4(R / 255.0f, G / 255.0f, B / 255.0f, A / 255.0f);
        }

        /// <summary>
        /// Converts this PixColor to a native (Unity) color.
        /// </summary>
        public UnityEngine.Color ToNativeColor()
        {
            // This is the inverse of FromNativeColor up to truncation: 0.5 goes to 127 and comes
            // back as about 0.498.
            return new UnityEngine.Color(R / 255.0f, G / 255.0f, B / 255.0f, A / 255.0f);
        }
    }

    /// <summary>
    /// A TypeConverter that converts a string to a color.
    /// </summary>
    public class PixColorConverter : TypeConverter
    {
        /// <summary>
        /// Returns whether this converter can convert an object of the given type to the type of this converter.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="sourceType">A Type that represents the type you want to convert from.</param>
        /// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Converts the given object to the type of this converter, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="culture">The CultureInfo to use as the current culture.</param>
        /// <param name="value">The Object to convert.</param>
        /// <returns>The converted value.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Expects the "R, G, B, A" form from PixColor.ToString: four comma-separated
                // integers from 0 to 255. Byte.Parse accepts the space after each comma. Fewer
                // than four parts throws, extra parts are ignored, and a value above 255 throws
                // OverflowException.
                string[] values = ((string)value).Split(',');
                return new PixColor(Byte.Parse(values[0]), Byte.Parse(values[1]), Byte.Parse(values[2]), Byte.Parse(values[3]));
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="culture">A CultureInfo. If null is passed, the current culture is assumed.</param>
        /// <param name="value">The Object to convert.</param>
        /// <param name="destinationType">The Type to convert the value parameter to.</param>
        /// <returns>An Object that represents the converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // A null value converts to a null string rather than throwing.
                return value != null ? value.ToString() : null;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
