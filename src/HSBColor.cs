/*
 * A colour held as hue, saturation, brightness and alpha, each in 0..1, with hue as a fraction of
 * a full turn. FromColor and ToColor convert to and from Unity's Color through six 60-degree hue
 * sectors. Lerp blends two colours in this space, taking the shorter way round the hue circle.
 */
using UnityEngine;

[System.Serializable]
public struct HSBColor
{
    public float h;
    public float s;
    public float b;
    public float a;

    public HSBColor(float h, float s, float b, float a)
    {
        this.h = h;
        this.s = s;
        this.b = b;
        this.a = a;
    }

    public HSBColor(float h, float s, float b)
    {
        this.h = h;
        this.s = s;
        this.b = b;
        this.a = 1f;
    }

    public HSBColor(Color col)
    {
        HSBColor temp = FromColor(col);

        h = temp.h;
        s = temp.s;
        b = temp.b;
        a = temp.a;
    }

    public static HSBColor FromColor(Color color)
    {
        HSBColor ret = new HSBColor(0f, 0f, 0f, color.a);

        float r = color.r;
        float g = color.g;
        float b = color.b;

        float max = Mathf.Max(r, Mathf.Max(g, b));

        // Black returns zero hue, saturation and brightness with its alpha kept, and the division
        // by max below is never reached.
        if (max <= 0)
        {
            return ret;
        }

        float min = Mathf.Min(r, Mathf.Min(g, b));
        float dif = max - min;

        // Greys have max equal to min and get hue 0.
        if (max > min)
        {
            if (g == max)
            {
                // Example: (0.4, 1, 0.84) has max 1, min 0.4 and dif 0.6, so hue is 0.44 / 0.6 *
                // 60 + 120 = 164 degrees, about 0.456, with saturation 0.6.
                ret.h = (b - r) / dif * 60f + 120f;
            }
            else if (b == max)
            {
                ret.h = (r - g) / dif * 60f + 240f;
            }
            else if (b > g)
            {
                // Red is the maximum here and blue exceeds green, so the hue lies in 300..360; for
                // example (1, 0, 0.5) gives 330 degrees.
                ret.h = (g - b) / dif * 60f + 360f;
            }
            else
            {
                ret.h = (g - b) / dif * 60f;
            }
            
			if (ret.h < 0f)
			{
				ret.h = ret.h + 360f;
			}
        }
        else
        {
            ret.h = 0;
        }

        ret.h *= 1f / 360f;
        ret.s = (dif / max) * 1f;
        ret.b = max;

        return ret;
    }

    public static Color ToColor(HSBColor hsbColor)
    {
        float r = hsbColor.b;
        float g = hsbColor.b;
        float b = hsbColor.b;

        // With zero saturation all three channels equal the brightness, giving a grey.
        if (hsbColor.s != 0f)
        {
            float max = hsbColor.b;
            // Every sector moves one channel linearly between min and max. For hue 164, saturation
            // 0.6 and brightness 1: min is 0.4, and blue is 44 * 0.6 / 60 + 0.4 = 0.84, which
            // gives back (0.4, 1, 0.84).
            float dif = hsbColor.b * hsbColor.s;
            float min = hsbColor.b - dif;

            float h = hsbColor.h * 360f;

            if (h < 60f)
            {
                r = max;
                g = h * dif / 60f + min;
                b = min;
            }
            else if (h < 120f)
            {
				r = -(h - 120f) * dif / 60f + min;
                g = max;
				b = min;
            }
            else if (h < 180f)
            {
                r = min;
                g = max;
                b = (h - 120f) * dif / 60f + min;
            }
            else if (h < 240f)
            {
                r = min;
				g = -(h - 240f) * dif / 60f + min;
                b = max;
            }
            else if (h < 300f)
            {
				r = (h - 240f) * dif / 60f + min;
                g = min;
                b = max;
            }
            else if (h <= 360f)
            {
                r = max;
                g = min;
				b = -(h - 360f) * dif / 60 + min;
            }
            else
            {
                r = 0;
                g = 0;
                b = 0;
            }
        }

        // Each channel is clamped to 0..1; alpha is passed through as is.
        return new Color(Mathf.Clamp01(r),Mathf.Clamp01(g),Mathf.Clamp01(b),hsbColor.a);
    }

    public Color ToColor()
    {
        return ToColor(this);
    }

    public override string ToString()
    {
        return "H:" + h + " S:" + s + " B:" + b;
    }

    public static HSBColor Lerp(HSBColor a, HSBColor b, float t)
    {
        float h,s;
        

		//check special case were a or b is almost grayscale
		if (a.b == 0)
		{
			//a is almost black
			h = b.h;
			s = b.s;
		}
		else if (b.b == 0)
		{
			//b is almost black
			h = a.h;
			s = a.s;
		}
		else
		{
			if (a.s == 0)
			{
				//a is almost grayscale
				h = b.h;
			}
			else if (b.s == 0)
			{
				//b is almost grayscale
				h = a.h;
			}
			else
			{
				// a hue -> hue
				h = Mathf.LerpAngle(a.h * 360f, b.h * 360f, t);
				while(h < 0f)
				{
					h += 360f;
				}
				while(h > 360f)
				{
					h -= 360f;
				}
				h = h / 360f;
			}
			
			//interpolate saturation
			s = Mathf.Lerp(a.s, b.s, t);
		}
		return new HSBColor
		(
			h, 
        	s, 
			Mathf.Lerp(a.b, b.b, t), 
			Mathf.Lerp(a.a, b.a, t)
        );
    }

    /// <summary>
    /// Builds a few known colours through the Color constructor; the results are neither checked
    /// nor returned.
    /// </summary>
    public static void Test()
    {
        HSBColor c;

        c = new HSBColor(Color.red)
        ;
        c = new HSBColor(Color.green);
        c = new HSBColor(Color.blue);
        c = new HSBColor(Color.grey);
        c = new HSBColor(Color.white);
        c = new HSBColor(new Color(0.4f, 1f, 0.84f));
    }
}
