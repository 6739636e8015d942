/*
 * Per-channel color arithmetic on Color values: multiply, divide, subtract, power, grayscale and a
 * simple tone curve, each returning a new color. The RGB variants either keep the input alpha or
 * take it as a parameter.
 */
using UnityEngine;


namespace PRIDALIN
{
    public static class PixelOperation
    {
        public static Color MultiplyRGBA(Color c1, Color c2)
        {
            return new Color(
       c1.r * c2.r,
       c1.g * c2.g,
       c1.b * c2.b,
       c1.a * c2.a);
        }

        public static Color MultiplyRGB(Color c1, Color c2, float alpha)
        {
            return new Color(
      c1.r * c2.r,
      c1.g * c2.g,
      c1.b * c2.b,
      alpha);
        }

        public static Color PowRGBA(this Color c1, float power)
        {
            Color c0 = c1;
            c0.r = Mathf.Pow(c1.r, power);
            c0.g = Mathf.Pow(c1.g, power);
            c0.b = Mathf.Pow(c1.b, power);
            c0.a = Mathf.Pow(c1.a, power);
            return c0;
        }

        public static Color PowRGB(this Color c1, float power)
        {
            Color c0 = c1;
            c0.r = Mathf.Pow(c1.r, power);
            c0.g = Mathf.Pow(c1.g, power);
            c0.b = Mathf.Pow(c1.b, power);
            return c0;
        }

        /// <summary>
        /// Weights the channels by luminance after raising them to 2.2, then takes the 2.2 root.
        /// Pure red (1,0,0) gives about 0.49 and white gives 1. Alpha is copied from the input.
        /// </summary>
        public static Color GrayScale(this Color c1)
        {
            float grey = Mathf.Pow(
                0.2126f * Mathf.Pow(c1.r, 2.2f)
                + 0.7152f * Mathf.Pow(c1.g, 2.2f)
                + 0.0722f * Mathf.Pow(c1.b, 2.2f), (1 / 2.2f));


            Color c2 = Color.white * grey;
            c2.a = c1.a;
            return c2;
        }

        public static Color Subtract(Color c1, Color c2)
        {
            return c1 - c2;
        }

        /// <summary>
        /// Float division, so a zero channel in c2 yields infinity or NaN instead of an exception.
        /// </summary>
        public static Color Divide(Color c1, Color c2)
        {
            return new Color(
        c1.r / c2.r,
        c1.g / c2.g,
        c1.b / c2.b,
        c1.a / c2.a);
        }


        public static Color Divide(Color c1, Color c2, float alpha)
        {
            return new Color(
      c1.r / c2.r,
      c1.g / c2.g,
      c1.b / c2.b,
      alpha);
        }

        /// <summary>
        /// Alpha is left as it was; ToneMapRGBA maps it too.
        /// </summary>
        public static Color ToneMapRGB(this Color c, float intensity)
        {
            Color c0 = c;
            c0.r = ToneMap(c.r, intensity);
            c0.g = ToneMap(c.g, intensity);
            c0.b = ToneMap(c.b, intensity);
            return c0;
        }

        public static Color ToneMapRGBA(this Color c, float intensity)
        {
            Color c0 = c;
            c0.r = ToneMap(c.r, intensity);
            c0.g = ToneMap(c.g, intensity);
            c0.b = ToneMap(c.b, intensity);
            c0.a = ToneMap(c.a, intensity);
            return c0;
        }

        /// <summary>
        /// Maps v to v/(v+intensity): with intensity 1, a value of 1 becomes 0.5 and a value of 3
        /// becomes 0.75. When the denominator would be zero, the value is returned unchanged.
        /// </summary>
        public static float ToneMap(this float _value, float intensity)
        {
            if (intensity == -_value) return _value;
            return _value / (_value + intensity);
        }
    }
}
