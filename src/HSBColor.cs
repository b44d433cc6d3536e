/*
 * Converts between RGB and hue, saturation and brightness with the hexcone formulas, keeping the
 * hue in [0, 1).
 */
using UnityEngine;

/// <summary>
/// A colour as hue, saturation, brightness and alpha, each from 0 to 1.
/// </summary>
public struct HSBColor
{
    public float h, s, b, a;

    public static HSBColor FromColor(Color color)
    {
        HSBColor hsb = new HSBColor();
        float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
        float delta = max - Mathf.Min(color.r, Mathf.Min(color.g, color.b));
        hsb.b = max;
        hsb.s = max > 0 ? delta / max : 0;
        hsb.a = color.a;
        if (delta > 0)
        {
            if (max == color.r)
                hsb.h = (color.g - color.b) / delta;
            else if (max == color.g)
                hsb.h = 2 + (color.b - color.r) / delta;
            else
                hsb.h = 4 + (color.r - color.g) / delta;
            // Before this line the hue is in sixths, from -1 to 5. Orange (1, 0.5, 0) gives 0.5,
            // which becomes 0.5/6 ≈ 0.083, and negative values wrap to just below 1.
            hsb.h = (hsb.h / 6f + 1f) % 1f;
        }
        return hsb;
    }

    public Color ToColor()
    {
        // Only the hue's fraction counts, so 1.25 acts as 0.25, giving sector 1.5 and f 0.5.
        float sector = (h - Mathf.Floor(h)) * 6f;
        float f = sector - Mathf.Floor(sector);
        float p = b * (1 - s), q = b * (1 - s * f), t = b * (1 - s * (1 - f));
        switch ((int)sector)
        {
            case 0: return new Color(b, t, p, a);
            case 1: return new Color(q, b, p, a);
            case 2: return new Color(p, b, t, a);
            case 3: return new Color(p, q, b, a);
            case 4: return new Color(t, p, b, a);
            // Sector 5 runs from magenta back to red.
            default: return new Color(b, p, q, a);
        }
    }
}
