/*
 * Static helpers that build UnityEngine.Color values from integer channels or packed hex integers,
 * plus a helper that prints a color through csDebug.
 */
using UnityEngine;

// 컬러 정의됨
public class csColors : MonoBehaviour
{
	public static Color setColor(int r, int g, int b) {
		// Channels pass through unscaled, so only 0 or 1 give in-range components; use setColorRGB
		// for 0–255 input.
		return new Color((float)r, (float)g, (float)b, 1f);
	}

	public static Color setColor(int r, int g, int b, int a) {
		return new Color((float)r, (float)g, (float)b, (float)a);
	}

	public static Color setColorRGB(int r, int g, int b) {
		// Each channel is divided by 255, so 255 maps to 1.0; the alpha expression is integer
		// division and always yields 1.
		return new Color((float)r / 255, (float)g / 255, (float)b / 255, 255 / 255);
	}

	public static Color setColorRGBA(int r, int g, int b, int a) {
		return new Color((float)r / 255, (float)g / 255, (float)b / 255, (float)a / 255);
	}
	
	public static Color setColorHexRGB(uint color) {
		// Bits 16–23 are red and the low byte is blue, e.g. 0xFF8000 gives r=1, g=128/255≈0.502,
		// b=0.
		return new Color (((color >> 16) & 0xFF) / 255.0f, ((color >> 8) & 0xFF) / 255.0f, ((color) & 0xFF) / 255.0f, 1);
	}
	
	public static Color setColorHexRGBA(uint color) {
        // The top byte is red and the lowest byte is alpha.
        return new Color(((color >> 24) & 0xFF) / 255.0f, ((color >> 16) & 0xFF) / 255.0f, ((color >> 8) & 0xFF) / 255.0f, ((color >> 0) & 0xFF) / 255.0f);
    }

    public static void ToString(Color color) {
        csDebug.d("=== color : "+color.ToString());
    }
}
