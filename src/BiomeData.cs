/*
 * Holds one column's climate values and integer surface height, fills them from layered simplex
 * noise of the world x and z coordinates, and blends a grass tint from them. generate writes every
 * field and getGrassColor reads the four climate values. WorldSave stores those values scaled to
 * 16-bit integers, so each must stay within [-1, 1].
 */
using UnityEngine;

public struct BiomeData {
	public static Color GrassColor_fresh = new Color(0.3f, 1f, 0.2f);
	public static Color GrassColor_dry = new Color(0.5f, 1f, 0.3f);
	public static Color GrassColor_cold = new Color(0.5f, 1f, 0.5f);
	public static Color GrassColor_evil = new Color(0.8f, 0f, 0f);
	public static Color GrassColor_magic = new Color(0.3f, 0.3f, 1f);

	public int height;

	public float humidity;  //[-1 .. 1]
	public float temperature; //[-1 .. 1]

	public float magic; //[-1 .. 1]
	public float evil; //[-1 .. 1]

	public BiomeData(int height, float humidity, float temperature, float magic, float evil){
		this.height = height;
		this.humidity = humidity;
		this.temperature = temperature;
		this.magic = magic;
		this.evil = evil;
	}

	/// <summary>
	/// Each x/2+0.5 maps [-1, 1] onto a Lerp weight in [0, 1], so humidity 1 with temperature -1
	/// gives the pure cold color. Magic and evil tint only when positive, since Max turns negative
	/// values into 0.
	/// </summary>
	public Color getGrassColor(){
		Color col = Color.Lerp(GrassColor_dry, GrassColor_fresh, humidity/2+0.5f);
		col = Color.Lerp(GrassColor_cold, col, temperature/2+0.5f);
		col = Color.Lerp(col, GrassColor_magic, Mathf.Max(0f, magic));
		col = Color.Lerp(col, GrassColor_evil, Mathf.Max(0f, evil));
		return col;
	}

	public void generate(int x, int z){
		humidity = (float)MageLands.simplexNoise.Evaluate(x/240.35+351, z/340.45+798);
		temperature = (float)MageLands.simplexNoise.Evaluate(z/573.35-454, x/663.45-897);
		magic = (float)MageLands.simplexNoise.Evaluate(x/470.35+546, z/473.45-879);
		evil = (float)MageLands.simplexNoise.Evaluate(z/2573.35-2453, x/2553.45+3789);

		float depth = (float)MageLands.simplexNoise.Evaluate(z/2573.35-453, x/2563.45+789);

		float tunel0 = (float)MageLands.simplexNoise.Evaluate(x/8.23+876, z/11.78-487);
		float tunel1 = (float)MageLands.simplexNoise.Evaluate(z/40.67+578, x/38.22-791);
		// The summed noise layers are truncated to int at the end, so a total of 37.9 yields
		// height 37 and -2.4 yields -2.
		float tunel = (tunel0*4f+tunel1*2f); //tunely tunel
		tunel += (float)(MageLands.simplexNoise.Evaluate(x/300.23+144, z/300.78-984)*100*depth
						+depth*100.0 
						+ Mathf.Max(0, (float)(depth-0.5))*300.0
						- (Mathf.Max(0.9f,(float)MageLands.simplexNoise.Evaluate(x/300.23+654, z/300.78-77))-0.9f)*10.0*depth*30.0); //caves for deep water from biggest ocean trench
		tunel += (float)(MageLands.simplexNoise.Evaluate(x/400.23+876, z/400.78-487)*40);

		height = (int)tunel;
	}

	public override string ToString ()
	{
		return ""+height+" "+new Vector4(humidity,temperature,magic,evil);
	}

}
